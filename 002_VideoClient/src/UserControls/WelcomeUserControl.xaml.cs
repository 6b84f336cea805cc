/*
 * Fills the welcome screen with the client version and, when the embedded resource can be read, a
 * list of product introductions parsed from it.
 */
using System.Windows;
using System.Windows.Controls;
using VideoClient.Configs;
using VideoClient.Utils;
using JalmeBex.Utility.Misc;

namespace VideoClient.UserControls
{
    /// <summary>
    /// WelcomeUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class WelcomeUserControl : UserControl
    {
        public WelcomeUserControl()
        {
            InitializeComponent();

            InitializeUserControl();
        }

        private void InitializeUserControl()
        {
            TextBlockVersion.Text = "版本 " + ClientUtils.GetClientVersion().ToString();

            string xmlString;
            // If the resource cannot be read, the list gets no ItemsSource and no error is shown.
            if (ClientUtils.TryReadEmbeddedResource("VideoClient.Configs.ProductIntroduction.xml", out xmlString))
            {
                ProductIntroduction productIntroduction = XmlHelper.Parse<ProductIntroduction>(xmlString);
                ListBoxIntroductions.ItemsSource = productIntroduction.Introductions;
            }
        }
    }
}
