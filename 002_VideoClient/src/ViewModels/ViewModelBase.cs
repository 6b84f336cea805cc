/*
 * Acts as the base view model that implements INotifyPropertyChanged and supplies the Name and ID
 * properties shared by derived view models. Property setters pass their own name to
 * NotifyPropertyChanged so that bound views refresh.
 */
using System.ComponentModel;
using System.Windows;
using VideoClient.ViewModels.Enumeration;

namespace VideoClient.ViewModels
{
    /// <summary>
    /// ViewModel基类
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        private string name;

        // 添加对INotifyPropertyChanged支持
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            // The event is null while nothing is subscribed, so this check skips raising it
            // instead of throwing.
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public virtual string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                NotifyPropertyChanged("Name");
            }
        }
        /// <summary>
        /// ID
        /// </summary>
        public string ID
        {
            // Unlike Name, ID raises no change notification, so bindings do not see later changes
            // to it.
            get; set;
        }
    }
}
