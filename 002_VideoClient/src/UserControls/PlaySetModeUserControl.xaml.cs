/*
 * Maps five radio buttons to the LayoutModeEnum values Single, Double, Quad, Six and Nine, in both
 * directions. A user click goes through RadioButton_Click, which logs the choice and passes the
 * matching value to SetLayoutMode subscribers through NotifySetLayoutMode.
 * SetLayoutModeRadioButton goes the other way: it checks the button for a layout chosen elsewhere,
 * without raising the event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using log4net;

namespace VideoClient.UserControls
{
    /// <summary>
    /// PlaySetModeUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PlaySetModeUserControl : UserControl
    {
        /// <summary>
        /// Static, so one logger serves every instance of this control.
        /// </summary>
        private static ILog logger = LogManager.GetLogger("RealTimeVideoPlayUserControl");
        public PlaySetModeUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raises SetLayoutMode only when a handler is attached; with no subscriber, a click is
        /// logged and then dropped, and the layout stays as it was.
        /// </summary>
        private void NotifySetLayoutMode(LayoutModeEnum layoutMode)
        {
            if (SetLayoutMode != null)
                SetLayoutMode(layoutMode);
        }

        /// <summary>
        /// 分格模式改变
        /// </summary>
        public event Action<LayoutModeEnum> SetLayoutMode;

        /// <summary>
        /// 根据布局设置RadioButton
        /// </summary>
        public void SetLayoutModeRadioButton(LayoutModeEnum layoutMode)
        {
            // Any unlisted value leaves the buttons unchanged; setting IsChecked here raises no
            // Click, so no SetLayoutMode event follows.
            switch (layoutMode)
            {
                case LayoutModeEnum.Single:
                    RadioButtonOne.IsChecked = true;
                    break;
                case LayoutModeEnum.Double:
                    RadioButtonTwo.IsChecked = true;
                    break;
                case LayoutModeEnum.Quad:
                    RadioButtonFour.IsChecked = true;
                    break;
                case LayoutModeEnum.Six:
                    RadioButtonSix.IsChecked = true;
                    break;
                case LayoutModeEnum.Nine:
                    RadioButtonNine.IsChecked = true;
                    break;
            }
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            // The button is picked by its Name from the XAML, so renaming a button there means
            // renaming its case here. Otherwise clicks on it fall through to default and raise
            // nothing.
            switch (radioButton.Name)
            {
                case "RadioButtonOne":
                    logger.Info(AppConstants.LOGUIACTIONLOG + "设置一分格");
                    NotifySetLayoutMode(LayoutModeEnum.Single);
                    break;
                case "RadioButtonTwo":
                    logger.Info(AppConstants.LOGUIACTIONLOG + "设置二分格");
                    NotifySetLayoutMode(LayoutModeEnum.Double);
                    break;
                case "RadioButtonFour":
                    logger.Info(AppConstants.LOGUIACTIONLOG + "设置四分格");
                    NotifySetLayoutMode(LayoutModeEnum.Quad);
                    break;
                case "RadioButtonSix":
                    logger.Info(AppConstants.LOGUIACTIONLOG + "设置六分格");
                    NotifySetLayoutMode(LayoutModeEnum.Six);
                    break;
                case "RadioButtonNine":
                    logger.Info(AppConstants.LOGUIACTIONLOG + "设置九分格");
                    NotifySetLayoutMode(LayoutModeEnum.Nine);
                    break;
                // A sender with an unlisted name is ignored: it writes no log entry and raises no
                // event.
                default:
                    break;
            }
        }
    }
}
