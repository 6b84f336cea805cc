/*
 * Code-behind that only loads the control's XAML layout; it has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace VideoClient.UserControls
{
    /// <summary>
    /// BorderUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class BorderUserControl : UserControl
    {
        public BorderUserControl()
        {
            InitializeComponent();
        }
    }
}
