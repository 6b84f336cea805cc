/*
 * Serves as the abstract base for tree node view models, giving each node a parent ID, an optional
 * Children collection and IsSelected and IsExpanded flags that notify bindings. Each subclass
 * reports through HasChildren whether it can hold children, which the constructor uses to decide
 * whether to create the collection, and through ItemType which kind of node it is.
 */
using System.Collections.ObjectModel;
using VideoClient.ViewModels.Enumeration;

namespace VideoClient.ViewModels
{
    /// <summary>
    /// TreeViewItem实例基类
    /// </summary>
    public abstract class TreeItemViewModel : ViewModelBase
    {
        private bool isSelected = false;
        private bool isExpanded = false;

        public TreeItemViewModel()
        {
            // HasChildren is read inside the base constructor, before any derived constructor body
            // runs, so it must not depend on state the subclass sets there; when it returns false,
            // Children stays null.
            if (HasChildren)
                Children = new ObservableCollection<TreeItemViewModel>();
        }
        /// <summary>
        /// TreeItem 父级ID
        /// </summary>
        public string ParentID
        {
            get; set;
        }
        /// <summary>
        /// TreeItem 子级集合
        /// </summary>
        public ObservableCollection<TreeItemViewModel> Children
        {
            get;
            // With a private setter, the collection can be created only in the constructor, so
            // callers add to or remove from it rather than replace it.
            private set;
        }
        /// <summary>
        /// TreeItem 是否包含子集
        /// </summary>
        public abstract bool HasChildren { get; }
        /// <summary>
        /// TreeItem 类型
        /// </summary>
        public abstract TreeItemTypeEnum ItemType { get; }

        /// <summary>
        /// TreeItem 选择状态
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // The notification is raised on every set, even when the value has not changed.
                isSelected = value;

                NotifyPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// TreeItem 是否展开
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                NotifyPropertyChanged("IsExpanded");
            }
        }
    }
}
