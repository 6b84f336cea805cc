/*
 * Code-behind for a user control that only loads its XAML layout through InitializeComponent and
 * adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace VideoClient.UserControls
{
    /// <summary>
    /// DeviceManagerUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceManagerUserControl : UserControl
    {
        public DeviceManagerUserControl()
        {
            InitializeComponent();
        }
    }
}
