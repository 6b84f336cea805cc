/*
 * Main window that hosts the welcome screen, the menu and a content panel. On construction it
 * starts a timer that logs memory and CPU every 10 seconds, logs machine details in the
 * background, and loads the title and menu from embedded XML resources. The login button opens a
 * LoginWindow, and the token it returns initializes AppContext. On success the welcome screen is
 * hidden and a timer starts that uploads logs and refreshes the token. Picking a menu item swaps
 * the content panel to a control built from that item's EntryClass and cached by its ID.
 */
using JalmeBex.Utility.Misc;
using log4net;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using VideoClient.Configs;
using VideoClient.UserControls;
using VideoClient.Utils;
using VideoClient.Windows;
using MenuItem = VideoClient.Configs.MenuItem;

namespace VideoClient
{
    public partial class MainForm : FormBaseMI
    {
        private static ILog logger = LogManager.GetLogger("MainForm");

        int writeLogInterval = 10000;//写log的时间间隔 10秒
        int uploadLogInterval = 60000;//检查上传log的时间间隔  60秒
        /// <summary>
        /// Uploads happen only once more than 2 hours have passed, and the check runs every 60
        /// seconds, so an upload can fall up to about a minute past that mark.
        /// </summary>
        int uploadLogHours = 2;//2小时， 上传一次log.
        int refreshTokenHours = 24;//24小时， 刷新一次token.

        System.Windows.Forms.Timer writeLogTimer;
        /// <summary>
        /// This timer is created only after a successful login, so it stays null until then.
        /// </summary>
        System.Windows.Forms.Timer uploadLogTimer;
        ProcessingMsgBox processingMsgBox;

        public MainForm()
        {
            InitializeComponent();
            // InitializeForm must run after InitializeComponent because it uses the
            // designer-created controls.
            InitializeForm();
        }

        private void InitializeForm()
        {
            writeLogTimer = new System.Windows.Forms.Timer();
            writeLogTimer.Interval = writeLogInterval;
            writeLogTimer.Tick += new System.EventHandler(writeTimer_Tick);
            writeLogTimer.Start();
            WritePCInfo();  //添加系统信息，计算机的CPU，内存信息 
            WindowState = FormWindowState.Maximized;
            // This turns the first row's fixed 90-pixel height and the single column's 100 percent
            // width into zero percent sizes.
            tableLayoutPanel1.RowStyles[0].SizeType = System.Windows.Forms.SizeType.Percent;
            tableLayoutPanel1.RowStyles[0].Height = 0;
            tableLayoutPanel1.ColumnStyles[0].SizeType = System.Windows.Forms.SizeType.Percent;
            tableLayoutPanel1.ColumnStyles[0].Width = 0;

            string appCfgContent = null;
            // If the resource cannot be read, appCfg stays null and the title keeps its designer
            // text; that null appCfg is later passed to AppContext.Context.Initialize.
            if (ClientUtils.TryReadEmbeddedResource("VideoClient.Configs.AppConfig.xml", out appCfgContent))
            {
                appCfg = XmlHelper.Parse<AppConfig>(appCfgContent);
                this.Text = appCfg.MainFormTitle;
            }

            // The cache has to exist before the selection handler is attached, because DoMenuClick
            // reads it.
            controlCache = new Dictionary<string, UserControl>();
            string mainMenuCfgContent = null;
            // Without this resource InitMenus is never called and the menu list stays empty.
            if (ClientUtils.TryReadEmbeddedResource("VideoClient.Configs.MainMenuConfig.xml", out mainMenuCfgContent))
            {
                var mainMenuCfg = XmlHelper.Parse<MainMenuConfig>(mainMenuCfgContent);
                mainMenuUserControl1.InitMenus(mainMenuCfg);
            }
            mainMenuUserControl1.ListBoxMenuList.SelectionChanged += ListBoxMenuList_SelectionChanged;
            welcomeUserControl1.ButtonLogin.Click += ButtonLogin_Click;
        }

        /// <summary>
        /// The cache is keyed by menu ID, so each menu's control is created once and keeps its
        /// state when the user switches away and back.
        /// </summary>
        Dictionary<string, UserControl> controlCache;
        AppConfig appCfg;
        private string selectedMenuID;
        private void DoMenuClick(MenuItem menu)
        {
            // Selecting the menu that is already shown does nothing, so its control is not rebuilt
            // or re-added.
            if (selectedMenuID == menu.ID) return;
            UserControl menuControl;
            if (!controlCache.TryGetValue(menu.ID, out menuControl))
            {
                // The control's type comes from the menu's EntryClass string, and a new instance
                // is made only on a cache miss.
                menuControl = ConfigFactory<UserControl>.CreateInstance<UserControl>(menu.EntryClass);
                menuControl.Dock = System.Windows.Forms.DockStyle.Fill;
                menuControl.Margin = System.Windows.Forms.Padding.Empty;
                controlCache[menu.ID] = menuControl;
            }
            this.SuspendLayout();
            // Controls.Clear detaches the previous control without disposing it, so the cached
            // instance can be shown again. The first menu click also removes the welcome host this
            // way.
            PanelContent.Controls.Clear();
            PanelContent.Controls.Add(menuControl);
            this.ResumeLayout();
            selectedMenuID = menu.ID;
        }

        #region 登陆方法
        /// <summary>
        /// 处理登陆成功的事件
        /// </summary>
        /// <param name="token"></param>
        private void ProcessLoginSuccess(string token)
        {
            // When the context raises InitComplete, Context_InitComplete selects the first menu
            // item, and that selection loads its control.
            var rcode = AppContext.Context.Initialize(token, appCfg);
            AppContext.Context.InitComplete += Context_InitComplete;
            if (rcode == AppConstants.CODE_SUCCESS)//登陆成功 token可用， 则关闭登陆遮罩， 可以进行相关操作.
            {
                logger.Info("初始化客户端成功");
            }
            else
            {
                // On failure the welcome screen stays visible and no upload timer is started.
                AppContext.Context.CloseProgressWindow();
                MsgBox.Info("初始化客户端失败");
                return;
            }
            
            ElementHostWelcome.Visible = false;

            //设置日志上传定时器
            uploadLogTimer = new System.Windows.Forms.Timer();
            uploadLogTimer.Interval = uploadLogInterval;
            uploadLogTimer.Tick += new System.EventHandler(uploadLogTimer_Tick);
            uploadLogTimer.Start();
            // Token refresh is measured from login, so the first refresh happens more than 24
            // hours after this.
            lastRefreshToken = DateTime.Now;

            logger.InfoFormat(AppConstants.SYSTEMLOG + "IP地址为:{0}", AppContext.Context.GetCurrentIP());
        }

        /// <summary>
        /// 添加cpu、内存相关信息，在程序刚开启时，播放器未启动时，添加一次。
        /// </summary>
        private void WritePCInfo()
        {
            // This runs off the UI thread so that PCInfo.Init does not hold up form startup; any
            // exception is logged and does not reach the form.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    PCInfo.Init();
                    logger.InfoFormat(AppConstants.SYSTEMLOG + "CPU信息为:{0}", PCInfo.GetCpuInfo());
                    logger.InfoFormat(AppConstants.SYSTEMLOG + "内存信息为:{0}", PCInfo.MemoryInfo());
                    logger.InfoFormat(AppConstants.SYSTEMLOG + "系统信息为:{0}", PCInfo.OSInfo());
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("添加cpu、内存相关信息异常:{0}", ex);
                } 
            }
            );
        }

        /// <summary>
        /// 更新最后一次上传log的时间
        /// </summary>
        private void UpdateLastUploadLog()
        {
            //新建
            Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            //上次上传Log时间
            cfa.AppSettings.Settings["LastUploadLogTime"].Value = DateTime.Now.ToString();
            //保存修改
            cfa.Save(ConfigurationSaveMode.Modified);
            // Without this refresh, the next ConfigurationManager.AppSettings read in
            // uploadLogTimer_Tick would still return the cached old time.
            ConfigurationManager.RefreshSection("appSettings");
        }
        #endregion

        #region Event

        /// <summary>
        /// 用户菜单栏，点击后，加载相应的界面，主要有：设备管理、实时视频、参数配置、历史视频、远程升级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxMenuList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var menu = mainMenuUserControl1.ListBoxMenuList.SelectedItem as MenuItem;
            // SelectedItem is null when the selection is cleared, and nothing is loaded in that
            // case.
            if (menu == null) return;
            DoMenuClick(menu);
        }

        private void Context_InitComplete(object obj)
        {
            // 设置菜单选中
            this.Invoke(new Action(() =>
            {
                // Invoke runs this on the form's UI thread. Setting index 0 raises
                // SelectionChanged, which shows the first menu's control through DoMenuClick.
                mainMenuUserControl1.ListBoxMenuList.SelectedIndex = 0;
            }));
        }

        /// <summary>
        /// 启动登录窗口， 登陆成功后， 返回 token.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonLogin_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            LoginWindow loginWindow = new LoginWindow();
            loginWindow.LoginSuccessEvent += LoginWindow_LoginSuccessEvent;
            // ShowDialog is modal, and LoginWindow_LoginSuccessEvent closes the window once a
            // token arrives.
            loginWindow.ShowDialog();
        }

        private void LoginWindow_LoginSuccessEvent(object sender, string token)
        {
            LoginWindow loginWindow = sender as LoginWindow;
            logger.Info("获取Token成功");
            // Client initialization finishes before the handler is detached and the login window
            // is closed, so the dialog stays open during that work.
            ProcessLoginSuccess(token);
            loginWindow.LoginSuccessEvent -= LoginWindow_LoginSuccessEvent;
            loginWindow.Close();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            writeLogTimer.Stop();
            // PanelContent always holds exactly one control, either the welcome host or the
            // current menu control. The cast yields null for anything other than the real-time
            // video view.
            var rtControl = this.PanelContent.Controls[0] as RealTimeVideoPlayUserControl;
            if (rtControl != null)//当前为实时视频
            {
                rtControl.SaveSettingInfo();
                logger.Info("程序退出，反初始化开始");
                // The form does not wait for this task, so the player is finalized in the
                // background while the form closes.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        VideoClient.Interop.InteropConstants.VideoPlayerTutk_Fini();
                        logger.Info("程序退出，反初始化结束");
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorFormat("程序退出，反初始化结束-异常信息为：{0}", ex);
                    }
                });
            }
        }
        #endregion Event

        #region Timer--For Log
        private void writeTimer_Tick(object sender, EventArgs e)
        {
            logger.InfoFormat(AppConstants.SYSTEMLOG + "内存使用为:{0}MB", PCInfo.MemorySizeLoad);
            logger.InfoFormat(AppConstants.SYSTEMLOG + "CPU占用率为:{0}", PCInfo.CpuLoad);
        }
        DateTime lastRefreshToken;
        /// <summary>
        /// 检查是否需要上传日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uploadLogTimer_Tick(object sender, EventArgs e)
        {
            DateTime dtLastTime;
            var lastUploadTime = ConfigurationManager.AppSettings["LastUploadLogTime"];
            // When no time is recorded, this tick only stamps the current time. It uploads nothing
            // and skips the token check, which lives in the else branch.
            if (string.IsNullOrEmpty(lastUploadTime))
            {//若LastUploadLogTime为空， 则更新当前时间为LastUploadLogTime.
                UpdateLastUploadLog();
            }
            else
            {
                // The value was written with DateTime.Now.ToString(), so parsing relies on the
                // same culture format.
                dtLastTime = DateTime.Parse(lastUploadTime);
                // Example: last upload at 10:00 and a tick at 12:01 gives about 2.02 hours, which
                // is more than 2, so logs upload and the time is restamped. At exactly 12:00
                // nothing happens.
                if ((DateTime.Now - dtLastTime).TotalHours > uploadLogHours)
                {
                    AppContext.Context.UpLoadLog();
                    UpdateLastUploadLog();
                }
                if ((DateTime.Now - lastRefreshToken).TotalHours > refreshTokenHours)
                {
                    AppContext.Context.RefreshToken();
                    lastRefreshToken = DateTime.Now;
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }
        #endregion
    }
}
