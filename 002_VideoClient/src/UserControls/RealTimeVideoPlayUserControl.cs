/*
 * Runs the live video page: a grid of viewports above a strip that shows either the camera
 * thumbnail list or, while one viewport is maximised, the single-play toolbar. Picking, dragging,
 * refreshing or restoring a camera goes through OpenViewportVideo and OpenViewport into
 * LoginDeviceOpenVideo on a background task, which checks the device, logs in and starts playback
 * into the viewport's window handle. The native global callback then reports display success, size
 * changes or disconnects. It updates the viewport on the UI thread and, after a drop, tries to
 * reconnect up to three times. Layout mode and the camera bound to each viewport are read from and
 * written to an XML settings file. Per-viewport LockView locks keep login and teardown of the same
 * viewport from overlapping, and two lists of (device ID, time) entries time opening and playing
 * for the log.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using VideoClient.DataAccess.QuabeTix.DataModel;
using VideoClient.Interop;
using VideoClient.UserControls.Viewport;
using VideoClient.Utils;
using VideoClient.ViewModels;
using VideoClient.ViewModels.Enumeration;

namespace VideoClient.UserControls
{
    public partial class RealTimeVideoPlayUserControl : UserControl
    {
        /// <summary>
        /// The logger is looked up by a fixed name. The action and timing lines below go through
        /// it, prefixed with AppConstants.LOGUIACTIONLOG or TIMESTATISTICSLOG.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger("RealTimeVideoPlayUserControl");

        /// <summary>
        /// 设置信息的文件路径
        /// </summary>
        private string SetingFilePath = Application.StartupPath + "\\Seting.data";

        /// <summary>
        /// 视频框布局控件
        /// </summary>
        private ViewportLayoutUserControl viewportLayoutUserControl;

        /// <summary>
        /// 设备图片列表控件
        /// </summary>
        private CameraImageListUserControl cameraImageListUserControl;

        /// <summary>
        /// 边框控件
        /// </summary>
        private BorderUserControl borderUserControl;

        /// <summary>
        /// 单播工具栏控件
        /// </summary>
        private VideoPlayerToolBarUserControl videoPlayerToolBarUserControl;

        /// <summary>
        /// 边框控件容器
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost ehBorder;

        /// <summary>
        /// 播放模式控件容器
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost ehPlaySetMode;

        /// <summary>
        /// 播放模式控件
        /// </summary>
        private PlaySetModeUserControl playSetModeUserControl;

        /// <summary>
        /// 视频回调函数
        /// </summary>
        private InteropConstants.VideoPlayerTutkGlobalCallBack videoPlayerTutkGlobalCallBack;

        /// <summary>
        /// 刷新时间
        /// </summary>
        private System.Windows.Forms.Timer refreshTimer;

        /// <summary>
        /// 刷新时间
        /// </summary>
        private int refreshInterval = 60000;

        /// <summary>
        /// 打开设备的时间
        /// </summary>
        private List<VideoInfo> openTimeList = new List<VideoInfo>();

        /// <summary>
        /// 播放结束的时间
        /// </summary>
        private List<VideoInfo> playTimeList = new List<VideoInfo>();

        /// <summary>
        /// 最大化播放时间
        /// </summary>
        private DateTime? maxPlayTime = null;

        /// <summary>
        /// 最大化播放设备信息
        /// </summary>
        private string maxPlayInfo = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public RealTimeVideoPlayUserControl()
        {
            // InitializeComponent must run first, because LoadUserControls adds children to
            // tlpCameraVideoList and ehCameraImageList, which it creates.
            InitializeComponent();
            // Builds the child controls, registers the native callback and restores the saved
            // layout, in that order.
            InitializeUserControl();
        }

        /// <summary>
        /// Settings are loaded last because they need the viewport list and may start opening
        /// videos, whose events arrive through the callback registered just before.
        /// </summary>
        private void InitializeUserControl()
        {
            // Every child control must exist and have its events wired before any setting can
            // select a layout or open a viewport.
            LoadUserControls();

            // The delegate is kept in a field so it stays reachable for as long as native code
            // holds the function pointer. A delegate that is only passed as a temporary can be
            // garbage-collected while native code still calls it.
            videoPlayerTutkGlobalCallBack = new InteropConstants.VideoPlayerTutkGlobalCallBack(VideoPlayerCallBack);

            // 设置视频回调
            InteropConstants.VideoPlayerTutk_SetGlobalCb(videoPlayerTutkGlobalCallBack, 0, 0);

            //加载原始设定
            LoadSettingInfo();
        }

        /// <summary>
        /// 加载用户控制项目
        /// </summary>
        private void LoadUserControls()
        {
            // The viewport grid goes into row 0, the percent row that takes all height left over
            // after the 115 px strip in row 1.
            viewportLayoutUserControl = new ViewportLayoutUserControl();
            viewportLayoutUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpCameraVideoList.Controls.Add(viewportLayoutUserControl, 0, 0);
            // Closing, dropping a camera, double-clicking to maximise, refreshing and confirming a
            // PIN on any viewport all arrive through these five events.
            viewportLayoutUserControl.ViewportButtonCloseClick += new Action<ViewportUserControl>(viewportLayoutUserControl_ViewportButtonCloseClick);
            viewportLayoutUserControl.ViewportDropAction += new Action<ViewportUserControl, IPCameraViewModel>(viewportLayoutUserControl_ViewportDropAction);
            viewportLayoutUserControl.MaxViewportDoubleClick += new Action<ViewportUserControl>(viewportLayoutUserControl_MaxViewportDoubleClick);
            viewportLayoutUserControl.OnRefresh += new Action<ViewportUserControl, bool>(viewportLayoutUserControl_OnRefresh);
            viewportLayoutUserControl.PasswordOK += new Action<ViewportUserControl, IPCameraViewModel>(viewportLayoutUserControl_PasswordOK);

            // The WPF thumbnail list is hosted in row 1 through the designer's ElementHost.
            // Selecting a camera in it opens that camera in a viewport.
            cameraImageListUserControl = new CameraImageListUserControl();
            ehCameraImageList.Child = cameraImageListUserControl;
            cameraImageListUserControl.onCameraSelected += new Action<object, IPCameraViewModel>(cameraImageListUserControl_onCameraSelected);

            // The toolbar is created now but not placed. MaxViewportDoubleClick swaps it into
            // ehCameraImageList in place of the thumbnails, and DisplayCameraList swaps it back.
            videoPlayerToolBarUserControl = new VideoPlayerToolBarUserControl();
            videoPlayerToolBarUserControl.CancelSinglePlay += new Action<object>(videoPlayerToolBarUserControl_CancelSinglePlay);
            videoPlayerToolBarUserControl.SetAudioStatus += new Action<bool, IPCameraViewModel>(videoPlayerToolBarUserControl_SetAudioStatus);
            videoPlayerToolBarUserControl.PTZControlUserControl.OnPTZCommand += new Action<InteropConstants.PlayerPTZCommand>(videoPlayerToolBarUserControl_OnPTZCommand);

            // The layout selector raises SetLayoutMode when the user picks a mode. Its host fills
            // the 58 px panel docked at the top.
            playSetModeUserControl = new PlaySetModeUserControl();
            playSetModeUserControl.SetLayoutMode += new Action<LayoutModeEnum>(playSetModeUserControl_SetLayoutMode);

            ehPlaySetMode = new System.Windows.Forms.Integration.ElementHost();
            ehPlaySetMode.Dock = System.Windows.Forms.DockStyle.Fill;
            ehPlaySetMode.Child = playSetModeUserControl;
            panelPlaySetMode.Controls.Add(ehPlaySetMode);

            //自动刷新时间
            refreshTimer = new System.Windows.Forms.Timer();
            // A Windows Forms timer raises Tick on the UI thread. At 60000 ms, the device list and
            // thumbnails refresh once a minute.
            refreshTimer.Interval = refreshInterval;
            refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
            refreshTimer.Start();
        }

        /// <summary>
        /// 加载设定信息
        /// </summary>
        private void LoadSettingInfo()
        {
            // With no settings file, the nine-view layout is used and every viewport is made
            // visible, with none bound to a camera.
            if (!File.Exists(SetingFilePath))
            {
                playSetModeUserControl.SetLayoutModeRadioButton(LayoutModeEnum.Nine);
                viewportLayoutUserControl.SetLayoutMode(LayoutModeEnum.Nine);
                foreach (ViewportUserControl v in viewportLayoutUserControl.ViewportList)
                {
                    v.IsVisible = true;
                }
            }
            else
            {
                SetingModel seting = new SetingModel();
                // The file is deserialised as a SetingModel, the same shape that SaveSettingInfo
                // writes.
                seting = (SetingModel)XmlHelp.XmlDeserialize(SetingFilePath, seting.GetType());

                // The stored int is cast back to the enum. A value matching none of the five cases
                // leaves both the radio button and the grid layout as they were.
                switch ((LayoutModeEnum)seting.LayoutMode)
                {
                    case LayoutModeEnum.Single:
                        playSetModeUserControl.SetLayoutModeRadioButton(LayoutModeEnum.Single);
                        viewportLayoutUserControl.SetLayoutMode(LayoutModeEnum.Single);
                        break;
                    case LayoutModeEnum.Double:
                        playSetModeUserControl.SetLayoutModeRadioButton(LayoutModeEnum.Double);
                        viewportLayoutUserControl.SetLayoutMode(LayoutModeEnum.Double);
                        break;
                    case LayoutModeEnum.Quad:
                        playSetModeUserControl.SetLayoutModeRadioButton(LayoutModeEnum.Quad);
                        viewportLayoutUserControl.SetLayoutMode(LayoutModeEnum.Quad);
                        break;
                    case LayoutModeEnum.Six:
                        playSetModeUserControl.SetLayoutModeRadioButton(LayoutModeEnum.Six);
                        viewportLayoutUserControl.SetLayoutMode(LayoutModeEnum.Six);
                        break;
                    case LayoutModeEnum.Nine:
                        playSetModeUserControl.SetLayoutModeRadioButton(LayoutModeEnum.Nine);
                        viewportLayoutUserControl.SetLayoutMode(LayoutModeEnum.Nine);
                        break;
                }
                // Saved entries are matched to viewports by control name. An entry whose name
                // matches no viewport is skipped.
                foreach (ViewportInfo item in seting.ViewportListInfo)
                {
                    //视频框过滤
                    var viewport = viewportLayoutUserControl.ViewportList.FirstOrDefault(v => (v.Name == item.ViewportName));
                    if (viewport != null)
                    {
                        viewport.IsVisible = item.IsVisible;
                        viewport.IsSelected = item.IsSelected;
                        // An empty DeviceID means the viewport was saved empty. An ID that
                        // AppContext no longer knows is skipped without a message.
                        if (!string.IsNullOrEmpty(item.DeviceID))
                        {
                            IPCameraViewModel ipCamera;
                            if (AppContext.Context.GetIPCameraViewModelByID(item.DeviceID, out ipCamera))
                            {
                                // This goes through the same path as a user pick, so a camera with
                                // a PIN in use shows the password prompt instead of playing.
                                OpenViewportVideo(viewport, ipCamera);
                            }
                        }
                    }
                }
            }        
        }

        #region 视频管理方法

        /// <summary>
        /// 关闭视频
        /// </summary>
        private void CloseVideo(ViewportUserControl viewport)
        {
            // Empty viewports and viewports whose data source is not a VideoDataSource have
            // nothing to close.
            if (viewport.DataSource == null || !(viewport.DataSource as VideoDataSource != null))
            {
                return;
            }
            VideoDataSource videoDataSource = viewport.DataSource as VideoDataSource;

            // In the password prompt state no device session has been started yet, so only the
            // prompt is dismissed.
            if (viewport.Status == ViewportStatusEnum.PasswordVerification)
            {
                viewport.ClosePasswordVerification();
                return;
            }
            IPCameraViewModel ipCamera;
            // UI state changes at once on the calling thread. The native teardown runs on a
            // background task so the caller is not blocked by device calls.
            if (AppContext.Context.GetIPCameraViewModelByID(videoDataSource.DeviceID, out ipCamera))
            {
                ipCamera.VideoStatus = VideoStatusEnum.Closed;
                viewport.Close();
                logger.InfoFormat("关闭视频，设备ID:{0}，设备名称{1}", ipCamera.ID, ipCamera.Name);
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Locking on LockView makes the teardown wait for any LoginDeviceOpenVideo
                        // still running on this viewport, which holds the same lock. Audio is
                        // closed before video, and the logout comes last.
                        lock (viewport.LockView)
                        {
                            if (ipCamera.AudioStatus == AudioStatusEnum.Opened)
                            {
                                AppContext.Context.DeviceCloseAudio(ipCamera);
                            }
                            AppContext.Context.DeviceCloseVideo(ipCamera);
                            AppContext.Context.LogoutDevice(ipCamera);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorFormat("关闭视频异常，异常信息为：{0}", ex);
                    }
                });
            }
            else
            {
                logger.WarnFormat("关闭视频失败, 不存在设备, DeviceID = {0}", videoDataSource.DeviceID);
            }
            if (ipCamera != null)
            {
                ipCamera.VideoStatus = VideoStatusEnum.Closed;
            }

        }

        /// <summary>
        /// Resolves a native player handle to its viewport in two steps: first the camera whose
        /// PIMIhandle matches, then the visible viewport whose video data source carries that
        /// camera's ID. It returns null when no camera has the handle or no visible viewport shows
        /// the camera.
        /// </summary>
        private ViewportUserControl GetViewportByHandle(int pIMIhandle)
        {
            var camera = AppContext.Context.IPCameraList.FirstOrDefault(c => c.PIMIhandle == pIMIhandle);

            // 打开的摄像头
            var cameraViewports = viewportLayoutUserControl.ViewportList.Where(v => v.IsVisible).ToList();

            foreach (var v in cameraViewports)
            {
                // 找到打开视频的句柄
                if (v.DataSource != null && v.DataSource as VideoDataSource != null)
                {
                    var videoDataSource = v.DataSource as VideoDataSource;

                    if (videoDataSource != null && camera != null)
                    {
                        if (camera.ID == videoDataSource.DeviceID)
                        {
                            return v;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="deviceName"></param>
        private VideoDataSource GetVideoDataSource(string deviceID, string deviceName)
        {
            // Each call builds a new data source. Only the device ID and name are set, and the ID
            // is what every later lookup uses.
            return new VideoDataSource() { DeviceID = deviceID, Name = deviceName };
        }

        #endregion
        #region 事件处理方法

        /// <summary>
        /// 视频返回
        /// </summary>

        private void VideoPlayerCallBack(int pUserData, int pIMIhandle, InteropConstants.GlobalInfoType globalInfoType, int tmpResv1, int tmpResv2)
        {
            // Each event resolves its camera and viewport by handle. Events for a handle with no
            // visible viewport are logged and dropped.
            logger.InfoFormat(AppConstants.LOGUIACTIONLOG + "视频回调，句柄：{0}", pIMIhandle);
            IPCameraViewModel ipCamera = AppContext.Context.IPCameraList.FirstOrDefault(c => c.PIMIhandle == pIMIhandle);

            var selectedViewport = GetViewportByHandle(pIMIhandle);
            if (selectedViewport == null)
            {
                logger.InfoFormat(AppConstants.LOGUIACTIONLOG + "视频回调，没有合适的播放窗口，句柄：{0}", pIMIhandle);
                return; //没有可用的视频框
            }
            // The filler is cast to VideoFiller and LoadVoideo is called on it for every event
            // type, before the type is checked.
            VideoFiller filler = selectedViewport.Filler as VideoFiller;
            filler.LoadVoideo();

            //打开视频显示成功
            if (globalInfoType == InteropConstants.GlobalInfoType.Global_DisplaySuccess)
            {
                filler.LoadVoideo();
                // Control state and playTimeList are changed inside BeginInvoke, on the UI thread.
                // The lookups above it run on whatever thread the native code calls in on.
                this.BeginInvoke(new Action(() =>
                {
                    //保存截图
                    selectedViewport.Status = ViewportStatusEnum.Opened;
                    // A successful display resets the reconnect counter that the disconnect branch
                    // increments. A later drop therefore gets a fresh three attempts.
                    selectedViewport.ConnectionNumber = 0;
                    IPCameraViewModel c = AppContext.Context.IPCameraList.FirstOrDefault(t => t.PIMIhandle == pIMIhandle);

                    // This start time is what WritePlayVideoTime subtracts from the current time
                    // when the video closes or the device drops.
                    playTimeList.Add(new VideoInfo(c.ID, System.DateTime.Now));
                    logger.InfoFormat(AppConstants.TIMESTATISTICSLOG + "视频播放开始，设备ID：{0}, 设备名称：{1}", ipCamera.ID, ipCamera.Name);
                    // The thumbnail path is CameraImagePath plus the device ID and ".jpg". For
                    // example, ID "A1" gives "<CameraImagePath>\A1.jpg", overwritten on each
                    // successful display.
                    string cameraImage = AppContext.Context.CameraImagePath + "\\" + c.ID + ".jpg";
                    //删除已存在的图片
                    if (ClientUtils.DeleteCameraImage(cameraImage))
                    {
                        // Capture runs on a background task. On a return of 0, CameraImage is
                        // cleared and then set to the path again, so the assignment differs from
                        // the previous value even though the path string is the same.
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                logger.InfoFormat("回调中截图-开始, 当前时间为：{0}", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"));
                                int ret = InteropConstants.VideoPlayerTutk_Capture(pIMIhandle, cameraImage, 0);
                                logger.InfoFormat("回调中截图-结束, 当前时间为：{0}", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"));
                                if (ret == 0)
                                {
                                    ipCamera.CameraImage = null;
                                    ipCamera.CameraImage = cameraImage;
                                }
                                else
                                {
                                    logger.ErrorFormat("截图失败, code = {0}", ret);
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.ErrorFormat("截图异常，异常信息为：{0}", ex);
                            }
                        });
                    }
                }));

            }
           
            // For a size change, tmpResv1 and tmpResv2 carry the width and height of the video.
            // For example, 1280 and 720 become Size(1280, 720) on both the viewport and the
            // filler's video panel. This event also ends the open timing started in
            // LoginDeviceOpenVideo.
            if (globalInfoType == InteropConstants.GlobalInfoType.Global_DynamicChange)
            {
                var currPlayerSize = new Size(tmpResv1, tmpResv2);
                selectedViewport.PlayerSize = currPlayerSize;

                filler.SetVideoPanelSize(currPlayerSize);

                logger.InfoFormat(AppConstants.LOGUIACTIONLOG + "打开视频操作结束，设备ID：{0}, 设备名称：{1}", ipCamera.ID, ipCamera.Name);
                WriteOpenVideoTime(ipCamera);
            }
            else if (globalInfoType == InteropConstants.GlobalInfoType.Global_DevDisconnect)
            {
                // A disconnect marks the viewport and camera as failed and logs the play time. The
                // teardown and any retry run on a background task.
                filler.LoadVoideo();
                this.BeginInvoke(new Action(() =>
                {
                    selectedViewport.Status = ViewportStatusEnum.OpenFail;
                    ipCamera.VideoStatus = VideoStatusEnum.OpenFail;
                    logger.InfoFormat("设备掉线，设备ID{0}， 设备名称{1}", ipCamera.ID, ipCamera.Name);
                    WritePlayVideoTime(ipCamera);

                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // The counter only grows here and is reset to 0 on a successful
                            // display. The fourth consecutive drop without a display in between
                            // raises it to 4, and no further retry is made.
                            selectedViewport.ConnectionNumber = selectedViewport.ConnectionNumber + 1;//掉线后，尝试建立连接的次数加一
                            if (ipCamera.AudioStatus == AudioStatusEnum.Opened)
                            {
                                AppContext.Context.DeviceCloseAudio(ipCamera);
                            }
                            AppContext.Context.DeviceCloseVideo(ipCamera);
                            AppContext.Context.LogoutDevice(ipCamera);
                            // OpenFailSetStatus queues the dropped-device error. Status is then
                            // forced to Closed. When retries are exhausted, that queued error is
                            // what remains on the viewport.
                            OpenFailSetStatus(selectedViewport, ipCamera, AppConstants.CODE_DEVICE_DROPPED);
                            selectedViewport.Status = ViewportStatusEnum.Closed;
                            ipCamera.VideoStatus = VideoStatusEnum.Closed;
                            if (selectedViewport.ConnectionNumber <= 3)//不超过尝试连接的次数
                            {
                                // Invoke waits for the UI thread, so the viewport is reopened with
                                // its loading message before LoginDeviceOpenVideo asks it for a
                                // window handle on this background thread.
                                this.Invoke(new Action(() =>
                                {
                                    selectedViewport.CloseSetErrorMessage();
                                    selectedViewport.Open(selectedViewport.DataSource);
                                    string mes = "正在尝试第" + selectedViewport.ConnectionNumber + "次连接";
                                    logger.InfoFormat(mes);
                                    selectedViewport.SetLoadinShowMessage(mes);
                                }));

                                LoginDeviceOpenVideo(selectedViewport, ipCamera);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.ErrorFormat("掉线，关闭视频异常，异常信息为：{0}", ex);
                        }
                    });
                }));
            }
        }

        /// <summary>
        /// 显示密码验证
        /// </summary>
        private void ShowPasswordVerification(ViewportUserControl selectedViewport, IPCameraViewModel selected)
        {
            // The data source is set even though nothing plays yet, so IsOpendVideo sees the
            // camera as bound. In this state CloseVideo only dismisses the prompt.
            selectedViewport.SetTitleHeight(0);
            selectedViewport.Status = ViewportStatusEnum.PasswordVerification;
            selectedViewport.DataSource = GetVideoDataSource(selected.ID, selected.Name);
            selectedViewport.ShowPasswordVerification(selectedViewport, selected);
        }

        /// <summary>
        /// Scans every viewport, visible or not, for a video data source with the camera's ID. On a
        /// match it also selects that viewport, so asking for a camera already on screen moves the
        /// selection instead of opening it twice.
        /// </summary>
        private bool IsOpendVideo(IPCameraViewModel selected)
        {
            // 打开的摄像头
            var cameraViewports = viewportLayoutUserControl.ViewportList;
            bool isOpend = false;
            foreach (var v in cameraViewports)
            {
                // 找到打开视频的句柄
                if (v.DataSource != null && v.DataSource.Type == DataSourceTypeEnum.Video)
                {
                    var videoDataSource = v.DataSource as VideoDataSource;

                    if (videoDataSource != null && videoDataSource.DeviceID == selected.ID)
                    {
                        viewportLayoutUserControl.SelectViewport(v);
                        isOpend = true;
                        break;
                    }
                }
            }
            return isOpend;
        }



        /// <summary>
        /// 打开视频图形控件
        /// </summary>
        private void OpenViewportVideo(ViewportUserControl selectedViewport, IPCameraViewModel selected)
        {
            // A camera is shown in at most one viewport. A repeated request only selects the
            // existing viewport through IsOpendVideo.
            if (IsOpendVideo(selected))
            {
                return; //已经在打开的视频的不能再次打开。
            }
            // 处理正在播放的视频框，关闭正在播放的视频
            if (selectedViewport.Status == ViewportStatusEnum.Opened || selectedViewport.Status == ViewportStatusEnum.OpenFail)
            {
                // Only Opened or OpenFail viewports are closed here. Callers skip viewports in the
                // Opening state before calling this method.
                if (selectedViewport.DataSource.Type == DataSourceTypeEnum.Video)
                {
                    CloseVideo(selectedViewport);
                }
            }

            // When a PIN is in use, playback waits for the prompt. The PasswordOK event later
            // calls OpenViewport directly, skipping this check.
            if (selected.PinCodeStatus == PinCodeStatusEnum.Use)
            {
                ShowPasswordVerification(selectedViewport, selected);
            }
            else
            {
                OpenViewport(selectedViewport, selected);
            }
        }
        
        /// <summary>
        /// 打开选择的Viewport
        /// </summary>
        private void OpenViewport(ViewportUserControl selectedViewport, IPCameraViewModel selected)
        {
            // A non-zero return from Open is only logged. On 0 the login runs on a background
            // task, because the device calls in LoginDeviceOpenVideo block and wait on the UI
            // thread through Invoke.
            int ret = selectedViewport.Open(GetVideoDataSource(selected.ID, selected.Name));

            if (ret != 0)
            {
                logger.WarnFormat("打开Viewport失败, code = {0}", ret);
            }
            else
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        LoginDeviceOpenVideo(selectedViewport, selected);
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorFormat("打开视频异常，异常信息为：{0}", ex);
                    }
                });
            }
        }

        /// <summary>
        /// Asks the data accessor for the connection password, passing the viewport's PIN or null
        /// when none was entered. On null or Faild, it drops the open timing, shows the connect
        /// error and returns false.
        /// </summary>
        private bool GetPasswordInfo(ViewportUserControl selectedViewport, IPCameraViewModel selected, out ConnectionPassword connectionPassword)
        {
            ConnectionPassword password = new ConnectionPassword();
            if (string.IsNullOrEmpty(selectedViewport.PinCode))
            {
                password = AppContext.Context.DataAccessor.GetConnectionPassword(selected.ID, null);
            }
            else
            {
                password = AppContext.Context.DataAccessor.GetConnectionPassword(selected.ID, selectedViewport.PinCode);
            }
            connectionPassword = password;
            if (password == null || password.Ret == PasswordRequestStatus.Faild)
            {
                RemoveOpenTimeItem(selected.ID);
                logger.WarnFormat("获取设备密码错误, deviceID:{0}", selected.ID);
                OpenFailSetStatus(selectedViewport, selected, AppConstants.CODE_DEVICE_CONNECT_ERROR);
                return false;
            }
            // On success, the password is cached on the viewport so later opens and refreshes skip
            // the request. It is also copied onto the camera, where LoginDevice reads it.
            selectedViewport.Password = password;
            selected.Password = password.Password;
            selected.cszUID = password.P2PID;
            return true;
        }

        /// <summary>
        /// 登录设备并打开视频
        /// </summary>
        private void LoginDeviceOpenVideo(ViewportUserControl selectedViewport, IPCameraViewModel selected, bool isSleep = false)
        {
            // Runs on a background thread. The whole sequence holds the viewport's LockView, so
            // CloseVideo's teardown for the same viewport waits until the login and open calls
            // return.
            try
            {
                lock (selectedViewport.LockView)
                {
                    // A refresh of a sleeping device (isSleep true) tries to wake it first. Every
                    // other open only checks that the device is online. Either failure shows its
                    // own error code and stops.
                    if (isSleep)
                    {
                        if (!AppContext.Context.DeviceAwaken(selected.ID))
                        {
                            OpenFailSetStatus(selectedViewport, selected, AppConstants.CODE_DEVICE_SLEEP_FAILD);
                            return;
                        }
                    }
                    else
                    {
                        if (!AppContext.Context.IsDeviceOnLine(selected.ID))
                        {
                            OpenFailSetStatus(selectedViewport, selected, AppConstants.CODE_DEVICE_SLEEP);
                            return;
                        }
                    }

                    // A start time is added only when none exists for the device, so a retry after
                    // a drop keeps timing from the first attempt.
                    if (!openTimeList.Any(v => v.Key == selected.ID))
                    {
                        openTimeList.Add(new VideoInfo(selected.ID, System.DateTime.Now));
                    }

                    logger.InfoFormat(AppConstants.LOGUIACTIONLOG + "打开视频操作，设备ID：{0}, 设备名称：{1}", selected.ID, selected.Name);
                    selected.LastUpdate = System.DateTime.Now;

                    ConnectionPassword password = new ConnectionPassword();
                    // A cached password is reused without a request. Only a missing one is fetched
                    // before the first login.
                    if (selectedViewport.Password == null)
                    {
                        if (!GetPasswordInfo(selectedViewport, selected, out password))
                        {
                            return;
                        }
                    }
                    else
                    {
                        password = selectedViewport.Password;
                    }
                    selected.Password = password.Password;
                    selected.cszUID = password.P2PID;
                    int retStatus = AppContext.Context.LoginDevice(selected);
                    // If the cached password is rejected, it is fetched again and the login is
                    // retried once. A second rejection falls through to the generic failure below.
                    if (retStatus == AppConstants.CODE_USER_OR_PAW_ERROR)
                    {
                        //view密码过期，获取设备密码
                        if (GetPasswordInfo(selectedViewport, selected, out password))
                        {
                            retStatus = AppContext.Context.LoginDevice(selected);
                        }
                        else
                        {
                            return;
                        }
                    }
                    // Any other non-zero login code clears the open timing and is shown on the
                    // viewport, using the code's message.
                    if (retStatus != 0)
                    {
                        RemoveOpenTimeItem(selected.ID);
                        logger.WarnFormat("登录设备失败, code:{0}, deviceID:{1}, p2pid:{2}", retStatus, selected.ID, password.P2PID);
                        OpenFailSetStatus(selectedViewport, selected, retStatus);
                        return;
                    }

                    // 登录成功获取视频句柄
                    int videoHandle = 0;
                    // The handle has to be obtained on the UI thread. Invoke blocks until it is
                    // set, so DeviceOpenVideo never receives the initial 0.
                    this.Invoke(new Action(() =>
                    {
                        // 发送窗口消息,获取句柄
                        videoHandle = selectedViewport.GetVideoHandle();
                    }));

                    // 实时播放画面
                    int retOpenVide = AppContext.Context.DeviceOpenVideo(selected, videoHandle);

                    // If opening the stream fails after a successful login, the device is logged
                    // out again. Success needs no action here, because the callback reports the
                    // display.
                    if (retOpenVide != 0)
                    {
                        RemoveOpenTimeItem(selected.ID);
                        AppContext.Context.LogoutDevice(selected);
                        logger.WarnFormat("打开实时视频失败, code:{0}, deviceID:{1}", retOpenVide, selected.ID);
                        this.BeginInvoke(new Action(() =>
                        {
                            OpenFailSetStatus(selectedViewport, selected, retOpenVide);
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("打开视频异常，异常信息为：{0}", ex);
            }
        }

        /// <summary>
        /// 删除打开时间记录
        /// </summary>
        /// <param name="ipCameraID"></param>
        private void RemoveOpenTimeItem(string ipCameraID)
        {
            // Removes only the first entry for the ID. LoginDeviceOpenVideo adds at most one entry
            // per ID.
            var tempOpenTime = openTimeList.Where(v => v.Key == ipCameraID);
            if (tempOpenTime != null)
            {
                openTimeList.Remove(tempOpenTime.FirstOrDefault());
            }
        }

        /// <summary>
        /// 视频打开失败设置状态
        /// </summary>
        private void OpenFailSetStatus(ViewportUserControl selectedViewport, IPCameraViewModel selected, int errorCode)
        {
            // A viewport whose status is Closed gets no error message. The disconnect branch
            // relies on this ordering when it sets Closed after queueing the error.
            if (selectedViewport.Status == ViewportStatusEnum.Closed)
            {
                return;
            }
            VideoFiller filler = selectedViewport.Filler as VideoFiller;
            if (filler != null)
            {
                filler.LoadVoideo();
            }
            // Queued with BeginInvoke because this method is reached from background tasks. The
            // viewport's error text comes from AppConstants.GetMessage for the code.
            this.BeginInvoke(new Action(() =>
            {
                selectedViewport.SetErrorMessage(AppConstants.GetMessage(errorCode), errorCode, selected.ID);
                selectedViewport.Status = ViewportStatusEnum.OpenFail;
                selected.VideoStatus = VideoStatusEnum.OpenFail;
            }));
        }

        /// <summary>
        /// 刷新页面
        /// </summary>
        private void DisplayCameraList()
        {
            // Puts the 115 px thumbnail strip back, undoing the 50 px toolbar row set when a
            // viewport is maximised.
            tlpCameraVideoList.RowStyles[0].SizeType = System.Windows.Forms.SizeType.Percent;
            tlpCameraVideoList.RowStyles[0].Height = 100;
            tlpCameraVideoList.RowStyles[1].SizeType = System.Windows.Forms.SizeType.Absolute;
            tlpCameraVideoList.RowStyles[1].Height = 115;
            ehCameraImageList.Child = cameraImageListUserControl;
        }
        /// <summary>
        /// 关闭视频框，并且设置不可见
        /// </summary>
        private void SetCloseAndHideViewport(ViewportUserControl viewport)
        {
            // Used when a layout change drops viewports: any video in the viewport is closed
            // before it is hidden.
            CloseVideo(viewport);
            viewport.IsVisible = false;
        }

        /// <summary>
        /// 设置设备声音
        /// </summary>
        private void SetAudioStatus(bool isOpen, IPCameraViewModel ipCamera)
        {
            // The mute button stays disabled until the device call on the background task has
            // finished.
            videoPlayerToolBarUserControl.ButtonMute.IsEnabled = false;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    int ret = 0;
                    if (isOpen)
                    {
                        // AudioStatus is set before the device call. A non-zero return reverts it
                        // and shows the code's message.
                        ipCamera.AudioStatus = AudioStatusEnum.Opened;
                        ret = AppContext.Context.DeviceOpenAudio(ipCamera);
                    }
                    else
                    {
                        ipCamera.AudioStatus = AudioStatusEnum.Closed;
                        ret = AppContext.Context.DeviceCloseAudio(ipCamera);
                    }
                    if (ret == 0)
                    {
                        if (isOpen)
                        {
                            videoPlayerToolBarUserControl.OpenAudio();
                        }
                        else
                        {
                            videoPlayerToolBarUserControl.CloseAudio();
                        }
                    }
                    else
                    {
                        ipCamera.AudioStatus = isOpen ? AudioStatusEnum.Closed : AudioStatusEnum.Opened;
                        MessageBox.Show(AppConstants.GetMessage(ret), "提示");
                    }

                    // The button is re-enabled on the UI thread through BeginInvoke.
                    this.BeginInvoke(new Action(() =>
                    {
                        videoPlayerToolBarUserControl.ButtonMute.IsEnabled = true;
                    }));
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("设置声音状态异常，异常信息为:{0}", ex);
                }
            });
        }
        /// <summary>
        /// 写入最大化播放时间
        /// </summary>
        private void WriteMaxPlayTime()
        {
            try
            {
                // Elapsed time runs from maximising to now. For example, 10:00:00 to 10:05:30
                // gives a 5 min 30 s span, formatted by ClientUtils.GetTime. When nothing is being
                // timed, maxPlayTime.Value throws, and the empty catch turns the call into a
                // no-op.
                TimeSpan ts = System.DateTime.Now - maxPlayTime.Value;
                logger.InfoFormat(AppConstants.LOGUIACTIONLOG + "全屏播放设备信息为{0}, 播放时长为{1}", maxPlayInfo, ClientUtils.GetTime(ts));
                maxPlayTime = null;
                maxPlayInfo = "";
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 写入打开时间
        /// </summary>
        /// <param name="ipCamera"></param>
        private void WriteOpenVideoTime(IPCameraViewModel ipCamera)
        {
            try
            {
                // Open time runs from the first login attempt to the first size report. Removing
                // the entry means each open is timed once.
                var item = openTimeList.Where(v => v.Key == ipCamera.ID);
                if (item == null)
                {
                    return;
                }
                DateTime time = item.FirstOrDefault().Value;
                TimeSpan ts = System.DateTime.Now - time;
                logger.InfoFormat(AppConstants.LOGUIACTIONLOG + "打开视频操作，设备ID：{0}, 设备名称：{1}, 打开设备用时：{2}", ipCamera.ID, ipCamera.Name, ClientUtils.GetTime(ts));
                RemoveOpenTimeItem(ipCamera.ID);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 写入播放视频的时间
        /// </summary>
        /// <param name="viewport"></param>
        private void WritePlayVideoTime(ViewportUserControl viewport)
        {
            try
            {
                // This overload serves a user close, going from the viewport's device ID to the
                // camera. The camera overload below serves a disconnect.
                if (viewport == null || viewport.DataSource == null)
                {
                    return;
                }
                VideoDataSource videoDataSource = viewport.DataSource as VideoDataSource;
                IPCameraViewModel ipCamera;
                if (AppContext.Context.GetIPCameraViewModelByID(videoDataSource.DeviceID, out ipCamera))
                {
                    var item = playTimeList.Where(v => v.Key == ipCamera.ID);

                    if (item == null)
                    {
                        return;
                    }
                    DateTime time = item.FirstOrDefault().Value;
                    TimeSpan ts = System.DateTime.Now - time;
                    // The play duration runs from the Global_DisplaySuccess time in playTimeList
                    // to now. The entry is then removed.
                    logger.InfoFormat(AppConstants.TIMESTATISTICSLOG + "视频播放结束，设备ID：{0}, 设备名称：{1}, 播放时间：{2}", ipCamera.ID, ipCamera.Name, ClientUtils.GetTime(ts));
                    playTimeList.Remove(item.FirstOrDefault());
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// 写入播放视频时间
        /// </summary>
        /// <param name="ipCamera"></param>
        private void WritePlayVideoTime(IPCameraViewModel ipCamera)
        {
            try
            {
                if (ipCamera == null)
                {
                    return;
                }
                // Same play-time logging as the viewport overload, but the lookup starts from the
                // camera itself.
                var item = playTimeList.Where(v => v.Key == ipCamera.ID);
                if (item == null)
                {
                    return;
                }
                DateTime time = item.FirstOrDefault().Value;
                TimeSpan ts = System.DateTime.Now - time;
                logger.InfoFormat(AppConstants.TIMESTATISTICSLOG + "视频播放结束，设备ID：{0}, 设备名称：{1}, 播放时间：{2}", ipCamera.ID, ipCamera.Name, ClientUtils.GetTime(ts));
                playTimeList.Remove(item.FirstOrDefault());
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// 关闭程序保存设定
        /// </summary>
        public void SaveSettingInfo()
        {
            // Records the layout and, for every viewport, its selection, visibility, name and
            // bound device. LoadSettingInfo reads this back and matches entries by ViewportName.
            SetingModel saveInfo = new SetingModel();
            saveInfo.LayoutMode = (int)viewportLayoutUserControl.LayoutMode;
            foreach (var viewport in viewportLayoutUserControl.ViewportList)
            {
                ViewportInfo item = new ViewportInfo()
                {
                    IsSelected = viewport.IsSelected,
                    IsVisible = viewport.IsVisible,
                    ViewportName = viewport.Name
                };
                if (viewport.DataSource != null)
                {
                    // The data source is read as a VideoDataSource to get the device ID. Empty
                    // viewports are saved without an ID.
                    item.DeviceID = (viewport.DataSource as VideoDataSource).DeviceID;
                }
                saveInfo.ViewportListInfo.Add(item);
            }
            XmlHelp.XmlSerialize(SetingFilePath, saveInfo);
        }
        #endregion
        #region Event

        /// <summary>
        /// 当视频列表项被选中时触发
        /// </summary>
        private void cameraImageListUserControl_onCameraSelected(object obj, IPCameraViewModel selected)
        {
            // A camera already shown only has its viewport selected.
            if (IsOpendVideo(selected))
            {
                return; //已经在打开的视频的不能再次打开。
            }
            // The target is the viewport after the selected one. Without one, the target falls
            // back to the selected viewport and then to the first viewport in the list.
            ViewportUserControl selectedViewport = viewportLayoutUserControl.GetSelectedNextViewport();
            if (selectedViewport == null)
            {
                selectedViewport = viewportLayoutUserControl.ViewportList.FirstOrDefault(v => v.IsSelected) ?? viewportLayoutUserControl.ViewportList.FirstOrDefault();
                viewportLayoutUserControl.SelectViewport(selectedViewport);
            }
            //不打开正在打开的视频框
            if (selectedViewport.Status == ViewportStatusEnum.Opening)
            {
                // A viewport still in the Opening state is left alone, so its in-progress login is
                // not interrupted.
                return;
            }

            // Exactly one viewport ends up selected: the target.
            viewportLayoutUserControl.SetViewportListUnSelected();
            selectedViewport.IsSelected = true;

            OpenViewportVideo(selectedViewport, selected);
        }

        /// <summary>
        /// 视频框按钮关闭事件
        /// </summary>
        /// <param name="viewport"></param>
        private void viewportLayoutUserControl_ViewportButtonCloseClick(ViewportUserControl viewport)
        {
            // Play time is logged only for an Opened viewport, since only a displayed video has a
            // start time in playTimeList.
            if (viewport.DataSource.Type == DataSourceTypeEnum.Video)
            {
                if (viewport.Status == ViewportStatusEnum.Opened)
                {
                    WritePlayVideoTime(viewport);
                }
                CloseVideo(viewport);
            }

            // Closing while a viewport is maximised also ends single-play: the timing is logged,
            // the thumbnails return and the grid is restored.
            if (viewportLayoutUserControl.maxmizedViewport != null)
            {
                WriteMaxPlayTime();
                DisplayCameraList();
                viewportLayoutUserControl.RestoreMaxmizedViewport();
            }
            panelPlaySetMode.Visible = true;
        }

        /// <summary>
        /// 视频框拖拽事件
        /// </summary>
        private void viewportLayoutUserControl_ViewportDropAction(ViewportUserControl selectedViewport, IPCameraViewModel selected)
        {
            logger.Info(AppConstants.LOGUIACTIONLOG + "进行拖拽操作");

            // A drop onto a viewport that is still opening is ignored. Any other drop replaces
            // what that viewport shows.
            if (selectedViewport.Status == ViewportStatusEnum.Opening)
            {
                return; //不打开正在打开的视频框
            }

            OpenViewportVideo(selectedViewport, selected);
        }

        /// <summary>
        /// 视频框双击事件
        /// </summary>
        /// <param name="viewport"></param>
        private void viewportLayoutUserControl_MaxViewportDoubleClick(ViewportUserControl viewport)
        {
            // The branches read maxmizedViewport as the state to apply. Null means the grid is
            // back to normal; non-null means this viewport now fills it.
            tlpCameraVideoList.Refresh();
            tlpCameraVideoList.SuspendLayout();
            VideoDataSource videDataSource = viewport.DataSource as VideoDataSource;
            IPCameraViewModel selected = AppContext.Context.IPCameraList.FirstOrDefault(c => c.ID == videDataSource?.DeviceID);
            if (viewportLayoutUserControl.maxmizedViewport == null)
            {
                // On restore, the timing ends, the mode panel and thumbnails return, audio is
                // switched off and the viewport stays selected.
                WriteMaxPlayTime();
                panelPlaySetMode.Visible = true;
                DisplayCameraList();
                SetAudioStatus(false, selected);

                viewport.IsSelected = true;

            }
            else
            {
                // On maximise, timing starts for WriteMaxPlayTime and the strip row shrinks to 50
                // px for the toolbar.
                maxPlayTime = System.DateTime.Now;
                maxPlayInfo = "设备ID：" + videDataSource?.DeviceID + "设备名称：" + videDataSource?.Name;
                tlpCameraVideoList.RowStyles[0].SizeType = System.Windows.Forms.SizeType.Percent;
                tlpCameraVideoList.RowStyles[0].Height = 100;
                tlpCameraVideoList.RowStyles[1].SizeType = System.Windows.Forms.SizeType.Absolute;
                tlpCameraVideoList.RowStyles[1].Height = 50;
                // A maximised empty viewport gets no toolbar, and the mode panel stays visible.
                if (viewport.DataSource == null)
                {
                    tlpCameraVideoList.ResumeLayout(true);
                    return;
                }
                panelPlaySetMode.Visible = false;
                // The toolbar is bound to the viewport's camera and replaces the thumbnail list in
                // the strip.
                videoPlayerToolBarUserControl.Init(selected);
                ehCameraImageList.Child = videoPlayerToolBarUserControl;
            }
            tlpCameraVideoList.ResumeLayout(true);
        }

        /// <summary>
        /// 退出单播页面
        /// </summary>
        /// <param name="obj"></param>
        private void videoPlayerToolBarUserControl_CancelSinglePlay(object obj)
        {
            // Leaves single-play the same way as the close button, but without closing the video.
            WriteMaxPlayTime();
            panelPlaySetMode.Visible = true;
            DisplayCameraList();
            viewportLayoutUserControl.RestoreMaxmizedViewport();
        }

        //设置单播页面声音
        private void videoPlayerToolBarUserControl_SetAudioStatus(bool isOpen, IPCameraViewModel ipCamera)
        {
            SetAudioStatus(isOpen, ipCamera);
        }

        /// <summary>
        /// 单播页面云台控制: the command goes to the camera of the maximised viewport, on the UI
        /// thread, since a held button repeats it from a timer thread.
        /// </summary>
        private void videoPlayerToolBarUserControl_OnPTZCommand(InteropConstants.PlayerPTZCommand ptzCommand)
        {
            // Nothing is sent when no viewport is maximised or its device ID matches no camera.
            this.BeginInvoke(new Action(() =>
            {
                ViewportUserControl viewport = viewportLayoutUserControl.maxmizedViewport;
                VideoDataSource videoDataSource = viewport != null ? viewport.DataSource as VideoDataSource : null;
                IPCameraViewModel ipCamera;
                if (videoDataSource != null && AppContext.Context.GetIPCameraViewModelByID(videoDataSource.DeviceID, out ipCamera))
                {
                    AppContext.Context.DevicePTZControl(ipCamera, ptzCommand);
                }
            }));
        }

        /// <summary>
        /// 设置页面发生变化
        /// </summary>
        /// <param name="layoutMode"></param>
        private void playSetModeUserControl_SetLayoutMode(LayoutModeEnum layoutMode)
        {
            // Picking the current mode again does nothing.
            if (viewportLayoutUserControl.LayoutMode == layoutMode)
            {
                return;
            }

            var viewportList = viewportLayoutUserControl.ViewportList.ToList();

            //循环判断，如果有正在打开的视频则不允许切换选项卡
            foreach (var viewport in viewportList)
            {
                // The switch is refused while any viewport is opening, because hiding it would
                // close a video mid-login.
                if (viewport.Status == ViewportStatusEnum.Opening)
                {
                    MessageBox.Show("正在打开视频，请稍候重试。", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return; //不打开正在打开的视频框
                }
            }

            // The indices assume the list holds nine viewports. Viewports kept visible go on
            // playing, and the rest are closed and hidden: Quad keeps 0, 1, 3 and 4 and closes 2
            // and 5 to 8. Nine has no case, so nothing is closed.
            viewportLayoutUserControl.SetLayoutMode(layoutMode);
            switch (layoutMode)
            {
                case LayoutModeEnum.Single:
                    viewportList[0].IsVisible = true;
                    for (int i = 1; i < 9; i++)
                    {
                        SetCloseAndHideViewport(viewportList[i]);
                    }
                    break;
                case LayoutModeEnum.Double:
                    for (int i = 0; i < 2; i++)
                    {
                        viewportList[i].IsVisible = true;
                    }
                    for (int i = 2; i < 9; i++)
                    {
                        SetCloseAndHideViewport(viewportList[i]);
                    }
                    break;
                case LayoutModeEnum.Quad:
                    viewportList[0].IsVisible = true;
                    viewportList[1].IsVisible = true;
                    viewportList[3].IsVisible = true;
                    viewportList[4].IsVisible = true;

                    SetCloseAndHideViewport(viewportList[2]);
                    for (int i = 5; i < 9; i++)
                    {
                        SetCloseAndHideViewport(viewportList[i]);
                    }
                    break;
                case LayoutModeEnum.Six:
                    for (int i = 0; i < 6; i++)
                    {
                        viewportList[i].IsVisible = true;
                    }
                    for (int i = 6; i < 9; i++)
                    {
                        SetCloseAndHideViewport(viewportList[i]);
                    }
                    break;
            }

            // No viewport stays selected after a layout change.
            viewportLayoutUserControl.SetViewportListUnSelected();
        }

        /// <summary>
        /// 刷新视频
        /// </summary>
        private void viewportLayoutUserControl_OnRefresh(ViewportUserControl selectedViewport, bool isSleep)
        {
            // Refresh needs a bound viewport whose device ID AppContext still knows. Otherwise
            // nothing happens.
            if (selectedViewport == null || selectedViewport.DataSource == null)
            {
                return;
            }
            var videoDataSource = selectedViewport.DataSource as VideoDataSource;
            IPCameraViewModel ipCamera;
            if (!AppContext.Context.GetIPCameraViewModelByID(videoDataSource.DeviceID, out ipCamera))
            {
                return;
            }
            selectedViewport.CloseSetErrorMessage();
            // The error is cleared and the viewport reopened on the UI thread. The login then runs
            // on a background task, through the wake-up path when isSleep is true.
            selectedViewport.Open(videoDataSource);
            Task.Factory.StartNew(() =>
            {
                try
                {
                    LoginDeviceOpenVideo(selectedViewport, ipCamera, isSleep);
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("刷新，打开视频异常:{0}", ex);
                }
            });
        }

        /// <summary>
        /// 通过验证，打开视频
        /// </summary>
        /// <param name="viewport"></param>
        /// <param name="ipCamera"></param>
        private void viewportLayoutUserControl_PasswordOK(ViewportUserControl viewport, IPCameraViewModel ipCamera)
        {
            // The prompt is dismissed before opening. The PIN check in OpenViewportVideo is
            // skipped, because the viewport already holds the data source set by
            // ShowPasswordVerification.
            viewport.ClosePasswordVerification();
            OpenViewport(viewport, ipCamera);
        }

        /// <summary>
        /// Runs on the UI thread once every refreshInterval (60000 ms), refreshing the device list
        /// and the thumbnails of opened cameras.
        /// </summary>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            AppContext.Context.RefreshDeviceList();
            AppContext.Context.RefreshOpenedCameraImage();
        }
        #endregion
    }
}
