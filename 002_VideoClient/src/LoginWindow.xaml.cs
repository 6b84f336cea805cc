/*
 * Hosts a Windows Forms browser inside a WPF window that loads a login page from the configured
 * service and restyles each page it loads. When a page loads at the callback address, it reads a
 * token from the page's script and raises LoginSuccessEvent with it. Construction also asks the
 * service's update endpoint for a version, and if that version is newer than the running client,
 * it hides this window and hands off to an update window. The browser host is hidden from the
 * start of each navigation until the document completes, so restyling happens before the page is
 * seen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VideoClient.Utils;
using VideoClient.Windows;
using VideoClient.Win32API;
using VideoClient.CustomControls;
using System.Windows.Media.Animation;
using VideoClient.DataAccess.QuabeTix.DataModel;
using System.Configuration;

namespace VideoClient
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : CustomWindow
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger("LoginForm");
        public event Action<object, string> LoginSuccessEvent;
        /// <summary>
        /// Both addresses are the TalvaVoService setting plus a suffix with no separator added, so
        /// the setting must end with one.
        /// </summary>
        private static readonly string LoginPageUrl = ConfigurationManager.AppSettings["TalvaVoService"] + "miauth";
        private static readonly string LoginCallbackUrl = ConfigurationManager.AppSettings["TalvaVoService"] + "miauthcallback?code=";

        public LoginWindow()
        {
            // InitializeComponent must come first because InitializeWindow uses the XAML-created
            // webBrowser1 and WindowFormsHost.
            InitializeComponent();
            InitializeWindow();
        }

        /// <summary>
        /// 初始化登录窗口
        /// </summary>
        private void InitializeWindow()
        {
            try
            {
                // Stays hidden until the first DocumentCompleted makes it visible.
                WindowFormsHost.Visibility = Visibility.Hidden;
                webBrowser1.Navigate(LoginPageUrl);
                webBrowser1.AllowNavigation = true;
                webBrowser1.Navigating += WebBrowser1_Navigating;
                webBrowser1.DocumentCompleted += WebBrowser1_DocumentCompleted;
                // The update check runs inside the constructor and gets its result through an out
                // parameter, so it finishes before the window is returned.
                GetVideoClient();
            }
            catch (Exception ex)
            {
                logger.Error("初始化LoginForm异常, 异常信息为：{0}", ex);
            }
        }

        private void NotifyLoginSuccessEvent(string token)
        {
            if (LoginSuccessEvent != null)
            {
                LoginSuccessEvent(this, token);
            }
        }
        private void GetVideoClient()
        {
            try
            {
                string version = "";
                Version oldVersion = ClientUtils.GetClientVersion();
                TalvaVoResponse<GetVersionInfo> versionResponse = new TalvaVoResponse<GetVersionInfo>();
                if (HttpHelper.TryRequest(ConfigurationManager.AppSettings["TalvaVoService"] + "update", out versionResponse))
                {
                    version = versionResponse.Result.Version;
                }
                else
                {
                    // A failed request skips the update silently and the login continues.
                    return;
                }
                // Throws on an empty or malformed version string, which the catch below logs.
                Version newVersion = Version.Parse(version);
                if (oldVersion < newVersion)
                {
                    // A missing setting makes ToString throw, which aborts the update through the
                    // catch below.
                    string ngxServer = ConfigurationManager.AppSettings["NGXService"].ToString();
                    string ngxPort = ConfigurationManager.AppSettings["NGXPort"].ToString();
                    StartUpdate(versionResponse.Result.Url, ngxPort, version);
                }
            }
            catch (Exception ex)
            {
                logger.Error("更新程序失败，异常信息为:{0}", ex);
            }
        }

        /// <summary>
        /// 开始更新
        /// </summary>
        private void StartUpdate(string service, string nginxPort, string version)
        {
            // Invoke runs synchronously on the UI thread, so the constructor waits for the whole
            // download and update.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Hide();
                ClientUpdateWindow clientUpdateWindow = new ClientUpdateWindow(service, nginxPort, version);
                if (clientUpdateWindow.StartDownload())
                {
                    if (clientUpdateWindow.StartUpdate())
                    {
                        // Return skips re-showing the login window during shutdown.
                        System.Windows.Application.Current.Shutdown();
                        return;
                    }
                }

                // Reached when the download or the update fails; it cleans up the update window
                // and brings the login window back.
                clientUpdateWindow.Clear();
                this.Show();
            }));
        }

        /// <summary>
        /// 正在导航
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebBrowser1_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            // Hides unstyled or intermediate pages while they load.
            WindowFormsHost.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 导航完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebBrowser1_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            // A substring match, so any URL containing the callback prefix followed by "code="
            // counts as the callback.
            if (e.Url.ToString().Contains(LoginCallbackUrl))
            {
                // Evaluates a global script variable in the loaded page; a null or empty result is
                // treated as a failed login.
                object token = this.webBrowser1.Document.InvokeScript("eval", new object[] { "melvarixToken" });
                if (token != null && !string.IsNullOrEmpty(token.ToString()))
                {
                    // Detaching first means that later navigations neither hide the host nor raise
                    // the event again, so a window raises LoginSuccessEvent at most once.
                    webBrowser1.DocumentCompleted -= WebBrowser1_DocumentCompleted;
                    webBrowser1.Navigating -= WebBrowser1_Navigating;
                    NotifyLoginSuccessEvent(token.ToString());
                }
                else
                {
                    // The handlers stay attached after a failure, so a later callback load can
                    // still succeed.
                    logger.WarnFormat("获取Token失败, Url = {0}", e.Url);
                    MsgBox.Info("登录失败");
                }
            }
            else
            {
                try
                {
                    // Throws if the body lacks two nested first children; any exception stops the
                    // remaining restyling and is ignored.
                    webBrowser1.Document.Body.FirstChild.FirstChild.Style = "margin-top:-100px;";
                    var formDiv = webBrowser1.Document.GetElementById("login-main");
                    if (formDiv != null)
                    {
                        // The case-sensitive check keeps any inline style that contains "DISPLAY"
                        // and replaces the style only when it is empty or lacks it.
                        if (formDiv.Style == null || !formDiv.Style.Contains("DISPLAY"))
                        {
                            formDiv.Style = "border:solid 1px #dddddd;";
                        }
                    }
                    var customDisplay = webBrowser1.Document.GetElementById("custom_display_64");
                    if (customDisplay != null)
                    {
                        customDisplay.Style = "visibility:hidden;";
                    }

                    webBrowser1.Document.Window.Frames["qriframe"].Document.GetElementById("loginIframe").Style = "height:270px;width:270px;";
                }
                catch (Exception)
                {
                }
            }

            // Reached in both branches, so the host is shown after every completed document.
            WindowFormsHost.Visibility = Visibility.Visible;
        }

        #region UI Event
        private void CustomWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            FrameAnimationUserControl.Stop();
        }
        #endregion
    }
}
