using System.Windows;

namespace VideoClient.CustomControls
{
    /// <summary>
    /// 自定义窗口: the base of LoginWindow, whose XAML sets no size, title or chrome. A fixed-size
    /// dialog in the middle of the screen, with its own title bar and close button.
    /// </summary>
    public class CustomWindow : Window
    {
        public CustomWindow()
        {
            this.Title = "登录";
            this.Width = 500;
            this.Height = 450;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
