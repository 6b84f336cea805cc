/*
 * Keeps a tree of view-model nodes that can also be found by ID. AddChild records each node in a
 * dictionary and attaches it either to Roots or to its parent's Children, RemoveChild undoes both
 * steps, and TryGetDeviceViewModel finds camera nodes by ID. A parent must be added before its
 * children. Three static nodes with fixed IDs are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace VideoClient.ViewModels
{
    public class TreeViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so this one object is shared by every TreeViewModel and every caller that shows
        /// it.
        /// </summary>
        public static IPCameraViewModel VirtualRoot = new IPCameraViewModel()
        {
            ID = "VirtualRoot",
            Name = "加载摄像头列表中...",
            IsSelected = false,
            IsExpanded = false
        };

        public static IPCameraViewModel FailureRoot = new IPCameraViewModel()
        {
            ID = "FailureRoot",
            Name = "加载失败",
            IsSelected = false,
            IsExpanded = false
        };

        /// <summary>
        /// Root is never placed in Roots or items here, but Clear empties its Children.
        /// </summary>
        public static IPCameraRoot Root = new IPCameraRoot()
        {
            ID = "Root",
            Name = "根节点",
            IsSelected = false,
            IsExpanded = true
        };

        // ID -> 树节点，便于节点查询
        private Dictionary<string, TreeItemViewModel> items;

        // 树的根节点
        private ObservableCollection<TreeItemViewModel> _Roots;
        public ObservableCollection<TreeItemViewModel> Roots
        {
            get { return _Roots; }
            private set
            {
                _Roots = value;
            }
        }

        public TreeViewModel()
        {
            items = new Dictionary<string, TreeItemViewModel>();
            Roots = new ObservableCollection<TreeItemViewModel>();
        }

        public void AddChild(TreeItemViewModel newChild)
        {
            // The indexer overwrites an existing ID. If an ID is added twice, the earlier node
            // stays in its parent's Children, but the ID now finds only the newer node.
            items[newChild.ID] = newChild;

            if(String.IsNullOrEmpty(newChild.ParentID))
            {
                Roots.Add(newChild);
            }
            else
            {
                TreeItemViewModel foundParent;
                // The parent lookup uses items only, so a node whose parent has not been added yet
                // is still findable by ID but does not appear in the tree.
                if (items.TryGetValue(newChild.ParentID, out foundParent))
                {
                    foundParent.Children.Add(newChild);
                }
                else
                {
                    // ignore
                }
            }
        }

        public void RemoveChild(string childID)
        {
            TreeItemViewModel foundChild;
            // An unknown ID is a silent no-op.
            if (items.TryGetValue(childID, out foundChild) == false)
                return;

            if (String.IsNullOrEmpty(foundChild.ParentID))
            {
                Roots.Remove(foundChild);
            }
            else
            {
                TreeItemViewModel foundParent;
                if (items.TryGetValue(foundChild.ParentID, out foundParent))
                {
                    // Only this node is detached. Its descendants stay in items and can still be
                    // found by ID.
                    foundParent.Children.Remove(foundChild);
                }
            }

            items.Remove(childID);
        }

        public bool TryGetDeviceViewModel(string deviceID, out IPCameraViewModel device)
        {
            device = null;

            TreeItemViewModel child;
            if (items.TryGetValue(deviceID, out child))
            {
                // A node of another type with this ID returns false, and device stays null.
                if (child is IPCameraViewModel)
                {
                    device = child as IPCameraViewModel;
                    return true;
                }
            }

            return false;
        }
    
        public void Clear()
        {
            // Root is static, so clearing its children changes the state that every other instance
            // sees.
            Root.Children.Clear();
            items.Clear();
            Roots.Clear();
        }
    }
}
