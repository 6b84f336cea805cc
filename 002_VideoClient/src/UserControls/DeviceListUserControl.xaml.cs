/*
 * Code-behind for a camera tree view. Double-clicking an item raises
 * TreeViewItemDeviceMouseDoubleClick with the selected IPCameraViewModel. The refresh button asks
 * the shared AppContext to reload the camera tree asynchronously. Selection is read through
 * TryGetSelectedDevice, which outside code can also call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VideoClient.DataAccess;
using VideoClient.ViewModels;
using log4net;

namespace VideoClient.UserControls
{
    /// <summary>
    /// DeviceListUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceListUserControl : UserControl
    {
        private static readonly ILog logger = LogManager.GetLogger("DeviceListUserControl");

        public event Action<object, IPCameraViewModel> TreeViewItemDeviceMouseDoubleClick;
        public IDataAccessor DataAccessor
        {
            get { return AppContext.Context.DataAccessor; }
        }

        public DeviceListUserControl()
        {
            InitializeComponent();

            InitializeUserControl();
        }

        private void InitializeUserControl()
        {
        }

        /// <summary>
        /// Returns false when nothing is selected or when the selected item is not an
        /// IPCameraViewModel, and in that case selectedDevice is left null.
        /// </summary>
        public bool TryGetSelectedDevice(out IPCameraViewModel selectedDevice)
        {
            selectedDevice = TreeViewIPCameraList.SelectedItem as IPCameraViewModel;
            if (selectedDevice == null)
            {
                return false;
            }

            return true;
        }

        private void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With no subscribers, the selection is not even looked up.
            if (TreeViewItemDeviceMouseDoubleClick != null)
            {
                IPCameraViewModel viewModel;
                if (TryGetSelectedDevice(out viewModel))
                {
                    TreeViewItemDeviceMouseDoubleClick(this, viewModel);
                }
            }
        }

        private void ThreeStateImageButton_Click(object sender, RoutedEventArgs e)
        {
            // The reload is started here and not awaited.
            AppContext.Context.LoadIPCameraTreeViewModelAsync();
        }
    }
}
