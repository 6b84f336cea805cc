using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JalmeBex.Utility.Misc;
using VideoClient.Configs;
using VideoClient.UserControls;
using VideoClient.UserControls.Viewport;
using VideoClient.Utils;
using VideoClient.Windows;
using Xunit;

namespace VideoClient.Tests
{
    /// <summary>
    /// MainForm's title bar (FormBaseMI on FormBase), the configs MainForm loads and the settings
    /// file of the real-time screen. MainForm itself hosts WPF and does not run under Mono.
    /// </summary>
    public class StartTests
    {
        private class TitleBarForm : FormBaseMI
        {
            public Rectangle Mini { get { return MiniRect; } }
            public Rectangle Max { get { return MaxRect; } }
            public Rectangle CloseButton { get { return CloseRect; } }

            public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Drag(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }

            public void ClickOn(Rectangle rect)
            {
                int x = rect.X + rect.Width / 2, y = rect.Y + rect.Height / 2;
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
                Down(x, y);
                Up(x, y);
            }

            public void PaintTitleBar(Graphics g)
            {
                OnPaint(new PaintEventArgs(g, ClientRectangle));
            }

            public void PaintBackground(Graphics g, Rectangle clip)
            {
                OnPaintBackground(new PaintEventArgs(g, clip));
            }
        }

        [Fact]
        public void SystemButtonsMinimiseMaximiseRestoreAndCloseAndTheTitleBarDrags()
        {
            using (var form = new TitleBarForm { StartPosition = FormStartPosition.Manual, Location = new Point(50, 40) })
            using (var bitmap = new Bitmap(form.Width, form.Height))
            using (var g = Graphics.FromImage(bitmap))
            {
                // Without a window manager (Xvfb) a shown form's state stays Normal, so the
                // buttons are clicked before it is shown.
                form.PaintTitleBar(g);
                form.ClickOn(form.Max);
                Assert.Equal(FormWindowState.Maximized, form.WindowState);
                form.PaintTitleBar(g);
                form.ClickOn(form.Max);
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                // A press released off its button does nothing.
                form.Down(form.Max.X + 1, form.Max.Y + 1);
                form.Up(100, 10);
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                form.ClickOn(form.Mini);
                Assert.Equal(FormWindowState.Minimized, form.WindowState);
                form.WindowState = FormWindowState.Normal;

                bool closed = false;
                form.FormClosed += (s, e) => closed = true;
                form.Show();
                // Pressed on the title bar, moved 30 right and 15 down, released: the form follows.
                form.Down(100, 10);
                form.Drag(130, 25);
                form.Up(130, 25);
                Assert.Equal(new Point(80, 55), form.Location);
                Assert.False(closed);
                form.ClickOn(form.CloseButton);
                Assert.True(closed);
            }
        }

        [Fact]
        public void APartlyRepaintedFormKeepsItsBorderAtTheEdge()
        {
            using (var form = new TitleBarForm())
            using (var bitmap = new Bitmap(form.Width, form.Height))
            using (var g = Graphics.FromImage(bitmap))
            {
                form.PaintBackground(g, new Rectangle(100, 100, 20, 20));
                Color border = ColorTranslator.FromHtml("#2e3034");
                Assert.Equal(border.ToArgb(), bitmap.GetPixel(0, form.Height / 2).ToArgb());
                Assert.NotEqual(border.ToArgb(), bitmap.GetPixel(100, 110).ToArgb());
            }
        }

        [Fact]
        public void MainFormConfigsReadAndParseAndMenuClassesAreCreatedByName()
        {
            string xml;
            Assert.True(ClientUtils.TryReadEmbeddedResource("VideoClient.Configs.AppConfig.xml", out xml));
            AppConfig appCfg = XmlHelper.Parse<AppConfig>(xml);
            Assert.False(string.IsNullOrEmpty(appCfg.MainFormTitle));
            Assert.True(appCfg.VideoBufferSize > 0 && appCfg.AudioBufferSize > 0 && appCfg.ReceiveBufferSize > 0);
            Assert.True(appCfg.ConnectTimeout > 0 && appCfg.ReceiveTimeout > 0 && appCfg.KeepAliveInterval > 0);

            Assert.True(ClientUtils.TryReadEmbeddedResource("VideoClient.Configs.MainMenuConfig.xml", out xml));
            Assert.Equal("VideoClient.UserControls.RealTimeVideoPlayUserControl", XmlHelper.Parse<MainMenuConfig>(xml).MenuItems[0].EntryClass);
            Assert.True(ClientUtils.TryReadEmbeddedResource("VideoClient.Configs.ProductIntroduction.xml", out xml));
            Assert.NotEmpty(XmlHelper.Parse<ProductIntroduction>(xml).Introductions);
            Assert.False(ClientUtils.TryReadEmbeddedResource("VideoClient.Configs.None.xml", out xml));

            // The screen of the first menu hosts WPF, so a WinForms control of the same assembly
            // stands for it here: found by its name alone, as MainForm passes EntryClass.
            Assert.IsType<ButtonFiller>(ConfigFactory<Control>.CreateInstance<Control>("VideoClient.UserControls.Viewport.ButtonFiller"));
            Assert.Throws<ConfigurationErrorsException>(() => ConfigFactory<Control>.CreateInstance<Control>("VideoClient.UserControls.None"));
        }

        [Fact]
        public void SettingsRoundTripThroughSetingData()
        {
            string path = Path.GetTempFileName();
            var saved = new SetingModel { LayoutMode = (int)LayoutModeEnum.Quad };
            saved.ViewportListInfo.Add(new ViewportInfo { ViewportName = "viewportUserControl1", IsVisible = true, IsSelected = true, DeviceID = "dev-1" });
            saved.ViewportListInfo.Add(new ViewportInfo { ViewportName = "viewportUserControl2", IsVisible = true });

            XmlHelp.XmlSerialize(path, saved);
            var loaded = (SetingModel)XmlHelp.XmlDeserialize(path, typeof(SetingModel));
            File.Delete(path);

            Assert.Equal(LayoutModeEnum.Quad, (LayoutModeEnum)loaded.LayoutMode);
            Assert.Equal(2, loaded.ViewportListInfo.Count);
            Assert.Equal("viewportUserControl1", loaded.ViewportListInfo[0].ViewportName);
            Assert.True(loaded.ViewportListInfo[0].IsSelected);
            Assert.Equal("dev-1", loaded.ViewportListInfo[0].DeviceID);
            Assert.False(loaded.ViewportListInfo[1].IsSelected);
            Assert.Null(loaded.ViewportListInfo[1].DeviceID);
        }
    }
}
