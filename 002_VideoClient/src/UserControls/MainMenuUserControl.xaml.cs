/*
 * WPF menu control whose ListBoxMenuList shows a MainMenuConfig's MenuItems. The hosting form
 * calls InitMenus and listens to the list's selection.
 */
using log4net;
using System.Windows;
using System.Windows.Controls;
using VideoClient.Configs;
using VideoClient.Utils;

namespace VideoClient.UserControls
{
    /// <summary>
    /// MainMenuUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class MainMenuUserControl : UserControl
    {
        private static ILog logger = LogManager.GetLogger("MainMenuUserControl");
        public MainMenuConfig MainMenuConfig { get; private set; }
        
        public MainMenuUserControl()
        {
            InitializeComponent();
        }

        public void InitMenus(MainMenuConfig mainMenuConfig)
        {
            MainMenuConfig = mainMenuConfig;
            // Assigning ItemsSource replaces any earlier items, so calling this again rebinds the
            // list to the new config.
            ListBoxMenuList.ItemsSource = MainMenuConfig.MenuItems;
        }
    }
}
