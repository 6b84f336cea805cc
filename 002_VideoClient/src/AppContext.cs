/*
 * Holds the single application-wide state of the video client after login and carries out the
 * device work that the views ask for. Initialize starts the native player, the camera manager and
 * the data accessor. It then loads the device list on a background task, fills IPCameraList on the
 * UI thread and raises InitComplete, while a one-shot timer brings up a progress dialog if loading
 * is slow. Video, audio and voice-call requests first open the camera's media channel through
 * IPCameraMgr, and the view model's status fields are kept in step with each result. A second
 * group of methods calls the native player directly through a login handle kept in PIMIhandle, and
 * the thumbnail capture loop uses them to log in, grab one frame and log out for each camera.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VideoClient.DataAccess;
using VideoClient.DataAccess.QuabeTix;
using VideoClient.Interop;
using VideoClient.IPCameraManager;
using VideoClient.Utils;
using VideoClient.ViewModels;
using System.Windows;
using VideoClient.IPCameraManager.CommandParameters;
using VideoClient.IPCameraManager.Enumeration;
using VideoClient.ViewModels.Enumeration;
using VideoClient.Configs;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using VideoClient.Windows;
using VideoClient.DataAccess.QuabeTix.DataModel;
using VideoClient.IPCameraManager.IPCameraChannel;

#pragma warning disable 0168, 0169
namespace VideoClient
{
    /// <summary>
    /// 应用上下文，分离客户端界面和后台处理逻辑
    /// 提供界面少量查询功能，处理设备交互功能，提供界面上的各种信息
    /// 1.提供登陆后的设备和对应的界面模型
    /// 2. 提供登陆后的认证Token
    /// </summary>
    public class AppContext
    {
        #region field
        /// <summary>
        /// 日志
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger("AppContext");

        /// <summary>
        /// 单例的上下文
        /// </summary>
        private static AppContext appContext = new AppContext();

        /// <summary>
        /// 登陆认证后的Token
        /// </summary>
        private string userToken;

        /// <summary>
        /// 存储摄像头图片目录
        /// </summary>
        public string CameraImagePath = Path.Combine(System.Windows.Forms.Application.StartupPath, "CameraImages");

        /// <summary>
        /// 客户端加载处理弹框
        /// </summary>
        private ProcessingMsgBox processingMsgBox;

        /// <summary>
        /// One-shot timer that opens the progress dialog when device loading takes longer than
        /// loadingTimerInterval. Being a Windows Forms timer, it ticks through the message loop of
        /// the thread that created it in Initialize.
        /// </summary>
        private System.Windows.Forms.Timer loadingTimer;

        /// <summary>
        /// Delay in milliseconds before the progress dialog appears, so a device list that arrives
        /// within 1.5 s never shows it.
        /// </summary>
        private int loadingTimerInterval = 1500;

        #endregion

        #region property
        /// <summary>
        /// 单例的上下文
        /// </summary>
        public static AppContext Context
        {
            get { return appContext; }
        }

        /// <summary>
        /// Backing delegate for InitComplete; the add and remove accessors below only combine and
        /// remove handlers on it.
        /// </summary>
        private Action<object> initComplete;

        /// <summary>
        /// Raised once the startup device load has finished, whether it succeeded, got no list or
        /// threw. After a successful load it runs on the UI thread; after the other two outcomes it
        /// runs on the background task. It is not raised when Initialize returns early or when the
        /// token is empty.
        /// </summary>
        public event Action<object> InitComplete
        {
            add
            {
                initComplete += value;
            }
            remove
            {
                initComplete -= value;
            }
        }

        /// <summary>
        /// IPCamera管理类
        /// </summary>
        public IPCameraMgr IPCameraMgr { get; private set; }

        /// <summary>
        /// 数据访问类
        /// </summary>
        public IDataAccessor DataAccessor { get; private set; }

        /// <summary>
        /// 摄像头树
        /// </summary>
        public TreeViewModel IPCameraTreeViewModel { get; private set; }

        /// <summary>
        /// 登陆认证后的Token
        /// </summary>
        public string UserToken { get { return userToken; } }

        /// <summary>
        /// The WPF application's dispatcher; background tasks below use Invoke on it so that
        /// IPCameraList, the tree and the dialog are only changed on the UI thread.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get
            {
                return System.Windows.Application.Current.Dispatcher;
            }
        }

        /// <summary>
        /// Configuration passed to Initialize; its buffer sizes and timeouts are copied into every
        /// channel opened by OpenIPCameraChannelIfClosed.
        /// </summary>
        public AppConfig AppCfg { get; private set; }

        /// <summary>
        /// 摄像机列表
        /// </summary>
        public ObservableCollection<IPCameraViewModel> IPCameraList { get; private set; }


        /// <summary>
        /// Same path that GetIPCameraImage falls back to when a camera has no saved snapshot.
        /// </summary>
        public string CameraDefaultImage
        {
            get
            {
                return CameraImagePath + @"\default.jpg";
            }
        }
        #endregion


        #region initialize methods

        /// <summary>
        /// 登录成功后，初始化客户端，加载设备列表
        /// </summary>
        public int Initialize(string userToken, AppConfig appCfg)
        {
            // The timer starts before any other work so that a slow native or network start still
            // shows the dialog. Each failure return below stops it first, so no dialog opens after
            // Initialize has given up.
            loadingTimer = new System.Windows.Forms.Timer();
            loadingTimer.Interval = loadingTimerInterval;
            loadingTimer.Tick += loadingTimer_Tick;
            loadingTimer.Start();
            AppCfg = appCfg;
            this.userToken = userToken;
            // A new collection is created on every call, so anything bound to a previous
            // IPCameraList instance does not see the new devices.
            this.IPCameraList = new ObservableCollection<IPCameraViewModel>();
            logger.InfoFormat("进入系统，初始化开始");
            int initRet = 0;
            try
            {
                // A nonzero result from the native player init is treated as failure and
                // Initialize returns 1 without creating the manager or the data accessor, so
                // Release must not be called afterwards.
                initRet = InteropConstants.VideoPlayerTutk_Init(InteropConstants.PlayerOSInitType.OS_Windows7);
                if (initRet != 0)
                {
                    loadingTimer.Stop();
                    logger.ErrorFormat("初始化失败, InteropConstants.VideoPlayerTutk_Init失败, IOTCCode = {0}", initRet);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                loadingTimer.Stop();
                logger.ErrorFormat("初始化失败, InteropConstants.VideoPlayerTutk_Init失败, 异常信息为：{0}", ex);
                // Only the exception path closes the progress window here; the nonzero-result path
                // above relies on the stopped timer alone.
                CloseProgressWindow();
                return 1;
            }
            logger.InfoFormat("进入系统，初始化成功");
            this.IPCameraMgr = new IPCameraMgr();
            // The manager receives its events from here on; the empty handler subscribed next is
            // removed again in Release.
            this.IPCameraMgr.Initialize(null);
            this.IPCameraMgr.MediaDataReceived += IPCameraMgr_MediaDataReceived;
            this.IPCameraTreeViewModel = new TreeViewModel();
            this.DataAccessor = new TalvaVoDataAccessor();
            // The accessor is given the login token and the configured receive timeout; a nonzero
            // code ends Initialize with 1 before any devices are requested.
            initRet = DataAccessor.Initialize(userToken, AppCfg.ReceiveTimeout);
            if (initRet != 0)
            {
                loadingTimer.Stop();
                logger.WarnFormat("初始化数据访问器失败, code = {0}", initRet);
                return 1;
            }
            // The collection was created a few lines above, so this clears an empty list.
            IPCameraList.Clear();
            // With an empty token no devices are loaded and InitComplete is never raised, yet
            // Initialize still returns 0.
            if (!string.IsNullOrEmpty(userToken))
            {
                // Loading runs off the UI thread so the timer can tick and show the dialog while
                // GetAllDevices waits on the network.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // The snapshot directory must exist before GetIPCameraImage checks files
                        // in it and before captures write into it.
                        if (!Directory.Exists(CameraImagePath))
                        {
                            Directory.CreateDirectory(CameraImagePath);
                        }
                        var deviceList = DataAccessor.GetAllDevices();
                        // The device list has arrived, so the delayed progress dialog is no longer
                        // wanted. CloseProgressWindow stops the timer so it does not open the
                        // dialog later, and unhooking the handler keeps a restarted timer from
                        // calling it again.
                        loadingTimer.Tick -= loadingTimer_Tick;
                        CloseProgressWindow();
                        if (deviceList == null)
                        {
                            // The message box blocks this background task until the user dismisses
                            // it, so InitComplete fires only after that.
                            System.Windows.Forms.MessageBox.Show("网络访问异常，请检查是否有网络软件限制访问。", "提示");
                            if (initComplete != null)
                            {
                                initComplete(this);
                            }
                            return;
                        }
                        // Invoke blocks the task until the UI thread has added every camera, so
                        // the list is complete when InitComplete is raised inside the same
                        // callback.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            foreach (var ipcamera in deviceList)
                            {
                                // Each camera shows its last saved snapshot, or default.jpg when
                                // none exists.
                                ipcamera.CameraImage = GetIPCameraImage(ipcamera.ID);
                                IPCameraList.Add(ipcamera);
                            }
                            if (initComplete != null)
                            {
                                initComplete(this);
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorFormat("加载摄像头列表异常，异常信息:{0}", ex);
                        // As when the list could not be fetched: no dialog stays open and
                        // listeners waiting on InitComplete are not left hanging.
                        CloseProgressWindow();
                        if (initComplete != null)
                        {
                            initComplete(this);
                        }
                    }
                });
            }
            // Returning 0 means only that the players and accessor started; the device list
            // arrives later and is signalled through InitComplete.
            return 0;
        }

        /// <summary>
        /// Stopping first makes the timer fire once. ShowDialog then runs a modal loop that lasts
        /// until CloseProgressWindow closes the dialog.
        /// </summary>
        void loadingTimer_Tick(object sender, EventArgs e)
        {
            loadingTimer.Stop();
            processingMsgBox = new ProcessingMsgBox();
            processingMsgBox.Msg = "正在初始化客户端，请稍候...";
            processingMsgBox.ShowDialog();
        }

        /// <summary>
        /// 退出释放资源
        /// </summary>
        public int Release()
        {
            // Teardown order: stop listening, release the camera manager, shut down the native
            // player, release the data accessor, then empty the tree. Each object must have been
            // created by a successful Initialize.
            IPCameraMgr.MediaDataReceived -= IPCameraMgr_MediaDataReceived;
            IPCameraMgr.Release();
            InteropConstants.VideoPlayer_Fini();
            this.DataAccessor.Release();
            this.IPCameraTreeViewModel.Clear();
            return 0;
        }
        #endregion

        #region ip camera interact methods

		/// <summary>
        /// 关闭IPCamera媒体流通道
		/// </summary>
		/// <param name="device">The device.</param>
        public int ReleaseMediaChannel(IPCameraViewModel device)
        {
            // Each open stream is closed before its channel, and every close call marks its status
            // Closed first, so the view model shows nothing open once the channel is gone.
            if (device.VideoStatus == VideoStatusEnum.Opened)
            {
                CloseVideo(device);
            }
            if (device.VoiceStatus == VoiceStatusEnum.Opened)
            {
                StopVoiceCall(device);
            }
            if (device.AudioStatus == AudioStatusEnum.Opened)
            {
                CloseAudio(device);
            }
            // The channel is closed and marked Closed even when none of the streams were open.
            IPCameraMgr.CloseIPCameraChannel(device.ID);
            device.ChannelStatus = ChannelStatusEnum.Closed;
            return 0;
        }

        /// <summary>
        /// 打开视频
        /// </summary>
        public int OpenVideo(OpenVideoParameter parameter)
        {
            IPCameraViewModel dev;
            // The device is looked up in the tree view model rather than in IPCameraList, so a
            // camera present only in the list returns 1 here.
            if (!IPCameraTreeViewModel.TryGetDeviceViewModel(parameter.DeviceID, out dev))
            {
                logger.WarnFormat("打开视频失败, 没找到设备, DeviceID = {0}", parameter.DeviceID);
                return 1;
            }
            // An already open video returns success without opening the channel or sending any
            // command.
            if (dev.VideoStatus == VideoStatusEnum.Opened)
            {
                return AppConstants.CODE_SUCCESS;
            }
            // Video needs the media channel.
            if (!OpenIPCameraChannelIfClosed(dev))
            {
                return AppConstants.CODE_OPEN_CHANNEL_FAILURE;
            }
            // On failure the manager's CloseVideo undoes whatever part of the open got through,
            // and VideoStatus stays Closed so a later call tries again.
            int ret = IPCameraMgr.OpenVideo(parameter);
            if (ret == AppConstants.CODE_SUCCESS)
            {
              dev.VideoStatus = VideoStatusEnum.Opened;
            }
            else
            {
                logger.Info("打开视频失败, 关闭视频");
                IPCameraMgr.CloseVideo(dev.ID);
            }
            return ret;
        }

        /// <summary>
        /// 关闭视频
        /// </summary>
        public int CloseVideo(IPCameraViewModel device)
        {
            //判断是否需要关闭视频
            if (device.VideoStatus == VideoStatusEnum.Closed)
            {
                return AppConstants.CODE_SUCCESS;
            }
            //将状态置为关闭，防止遗漏
           device.VideoStatus = VideoStatusEnum.Closed;
           // The status is cleared before the manager call, so the view shows Closed even if that
           // call fails; the manager's return value is ignored and success is always reported.
           IPCameraMgr.CloseVideo(device.ID);
            return AppConstants.CODE_SUCCESS;
        }

        /// <summary>
        /// 打开音频
        /// </summary>
        public int OpenAudio(IPCameraViewModel device)
        {
            //判断是否需要再次打开
            if (device.AudioStatus == AudioStatusEnum.Opened)
            {
                return AppConstants.CODE_SUCCESS;
            }
            // Like video, audio needs the media channel; an already open audio stream returned
            // success above without opening it.
            if (!OpenIPCameraChannelIfClosed(device))
            {
                return AppConstants.CODE_OPEN_CHANNEL_FAILURE;
            }
            OpenAudioParameter parameter = new OpenAudioParameter
            {
                DeviceID = device.ID
            };
            // Only the device ID is sent; on failure the manager's CloseAudio undoes a partial
            // open and AudioStatus stays Closed.
            int ret = IPCameraMgr.OpenAudio(parameter);
            if (ret == AppConstants.CODE_SUCCESS)
            {
                //设备级别的操作成功后，修改UI模型
                device.AudioStatus = AudioStatusEnum.Opened;
            }
            else
            {
                logger.Info("打开音频失败, 关闭音频");
                IPCameraMgr.CloseAudio(device.ID);
            }
            return ret;
        }

        /// <summary>
        /// 关闭音频
        /// </summary>
        public int CloseAudio(IPCameraViewModel device)
        {
            //判断是否需要重复关闭
            if (device.AudioStatus == AudioStatusEnum.Closed)
            {
                return AppConstants.CODE_SUCCESS;
            }
            //先将状态置为关闭，防止遗漏
            device.AudioStatus = AudioStatusEnum.Closed;
            // Unlike CloseVideo, this returns the manager's own result, although the status is
            // already Closed whatever that result is.
            return IPCameraMgr.CloseAudio(device.ID);
        }

        /// <summary>
        /// 云台控制：Media通道不需要打开也可以
        /// </summary>
        public int PTZControl(PTZControlParameter parameter, IPCameraViewModel device)
        {
            // Sends no command while video is closed.
            if (device.VideoStatus == VideoStatusEnum.Closed)
            {
                // The return code tells the caller that video must be opened before the camera can
                // be moved.
                return AppConstants.CODE_VIDEO_NOT_OPENED;
            }
            return IPCameraMgr.PTZControl(parameter);
        }

        /// <summary>
        /// 切换视频清晰度
        /// </summary>
        public int SwitchVideoQuality(string deviceID, VideoQualityEnum quality)
        {
            //允许未打开时切换
            return IPCameraMgr.SwitchVideoQuality(deviceID, quality);
        }

        /// <summary>
        /// 开始通话
        /// </summary>
        public int StartVoiceCall(IPCameraViewModel device)
        {
            //判断是否需要再次打开
            if (device.VoiceStatus == VoiceStatusEnum.Opened)
            {
                // Repeat calls while a call is open return success without opening the channel.
                return AppConstants.CODE_SUCCESS;
            }
            if (!OpenIPCameraChannelIfClosed(device))
            {
                return AppConstants.CODE_OPEN_CHANNEL_FAILURE;
            }
            // On failure StopVoiceCall undoes a partial start and VoiceStatus stays Closed, as in
            // OpenVideo and OpenAudio.
            int ret = IPCameraMgr.StartVoiceCall(device.ID);
            if (ret == AppConstants.CODE_SUCCESS)
            {
                device.VoiceStatus = VoiceStatusEnum.Opened;
            }
            else
            {
                logger.Info("打开通话失败, 关闭通话");
                IPCameraMgr.StopVoiceCall(device.ID);
            }
            return ret;
        }

        /// <summary>
        /// 结束通话
        /// </summary>
        public int StopVoiceCall(IPCameraViewModel device)
        {
            //判断是否需要关闭对话
            if (device.VoiceStatus == VoiceStatusEnum.Closed)
            {
                return AppConstants.CODE_SUCCESS;
            }
            //将状态置为关闭，防止遗漏
            device.VoiceStatus = VoiceStatusEnum.Closed;
            // Status goes to Closed before the manager call, and the manager's result is returned.
            return IPCameraMgr.StopVoiceCall(device.ID);
        }

        #endregion

        #region  data interact methods

        /// <summary>
        /// 加载设备树形
        /// </summary>
        public void LoadIPCameraTreeViewModelAsync()
        {
            // The tree is emptied and shows only the placeholder root while the devices load in
            // the background.
            IPCameraTreeViewModel.Clear();
            IPCameraTreeViewModel.AddChild(TreeViewModel.VirtualRoot);
            Task.Factory.StartNew(()=>
            {
                // GetAllDevices returns null when the request fails; that case becomes FailureRoot
                // below instead of an empty tree.
                var deviceList = DataAccessor.GetAllDevices();
                //需要回到主线程进行更新
                Dispatcher.Invoke(new Action(() =>
                {
                    // The placeholder is removed through RemoveChild by its ID and then also taken
                    // straight out of Roots, so both removals run before Root and the devices are
                    // added.
                    IPCameraTreeViewModel.RemoveChild(TreeViewModel.VirtualRoot.ID);
                    if (deviceList == null)
                    {
                        IPCameraTreeViewModel.AddChild(TreeViewModel.FailureRoot);
                    }
                    else
                    {
                        IPCameraTreeViewModel.Roots.Remove(TreeViewModel.VirtualRoot);
                        IPCameraTreeViewModel.AddChild(TreeViewModel.Root);
                        foreach (var ipcamera in deviceList)
                        {
                            // Every camera is added through AddChild after Root, in the order the
                            // accessor returned them.
                            IPCameraTreeViewModel.AddChild(ipcamera);
                        }
                    }
                }));
            });
        }

        /// <summary>
        /// 登录设备
        /// </summary>
        public int LoginDevice(IPCameraViewModel parameter)
        {
            // A camera whose video is already open is taken as logged in, and success is returned
            // without touching PIMIhandle.
            if (parameter.VideoStatus == VideoStatusEnum.Opened)
            {
                return AppConstants.CODE_SUCCESS;
            }
            int loginHandle = 0;
            logger.InfoFormat("登录设备-开始, id:{0}, name:{1}", parameter.ID, parameter.Name);
            int ret = 0;
            try
            {
                // The native login uses the P2P UID, account and password on the view model and
                // returns a handle through the out parameter; trailing zeros passed to the native
                // calls in this file are kept as they stand.
                ret = InteropConstants.VideoPlayerTutk_LoginDev(parameter.cszUID, parameter.Account, parameter.Password, out loginHandle, 0);
            }
            catch (Exception ex)
            {
                // CODE_APP_EXCEPTION marks an exception thrown by the native call, as distinct from
                // an error code it returned.
                ret = AppConstants.CODE_APP_EXCEPTION;
                logger.ErrorFormat("登录设备异常, 异常信息为:{0}",ex);
                return ret;
            }
            if (ret == AppConstants.CODE_SUCCESS)
            {
                // Later native calls on this camera (open video, capture, logout) all use this
                // stored handle.
                parameter.PIMIhandle = loginHandle;
                logger.InfoFormat("登录设备-结束, id:{0}, name:{1}", parameter.ID, parameter.Name);
            }
            else
            {
                // On a failed login PIMIhandle keeps its previous value and the native error code
                // is returned unchanged.
                logger.ErrorFormat("登录设备失败, code:{0}, id:{1}, name:{2}", ret, parameter.ID, parameter.Name);
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// 销毁设备
        /// </summary>
        public int LogoutDevice(IPCameraViewModel parameter)
        {
            logger.InfoFormat("登出设备-开始, id:{0}, name:{1}", parameter.ID, parameter.Name);
            int ret = 0;
            try
            {
                // Uses the handle from LoginDevice; on success it is reset to 0 so it is not used
                // again.
                ret = InteropConstants.VideoPlayerTutk_LogoutDev(parameter.PIMIhandle, 0);

            }
            catch (Exception ex)
            {
                ret = AppConstants.CODE_APP_EXCEPTION;
                logger.ErrorFormat("登出设备异常, 异常信息为:{0}", ex);
                return ret;
            }
            if (ret == AppConstants.CODE_SUCCESS)
            {
                parameter.PIMIhandle = 0;
                logger.InfoFormat("登出设备-结束, id:{0}, name:{1}", parameter.ID, parameter.Name);
            }
            else
            {
                logger.ErrorFormat("登出设备失败, code:{0}, id:{1}, name:{2}", ret, parameter.ID, parameter.Name);
                return ret;
            }
            return ret;
        }


        /// <summary>
        /// 打开视频设备
        /// </summary>
        public int DeviceOpenVideo(IPCameraViewModel parameter, int hwnd)
        {
            logger.InfoFormat("打开视频设备-开始, id:{0}, name:{1}", parameter.ID, parameter.Name);
            int ret = 0;
            try
            {
                // hwnd is handed to the native player as the target window; the capture loop
                // passes 0.
                ret = InteropConstants.VideoPlayerTutk_StartVideo(parameter.PIMIhandle, hwnd, 0);
            }
            catch (Exception ex)
            {
                ret = AppConstants.CODE_APP_EXCEPTION;
                logger.ErrorFormat("打开视频设备异常, 异常信息为:{0}", ex);
                return ret;
            }
            if (ret == AppConstants.CODE_SUCCESS)
            {
                // VideoStatus is set only after the native call succeeds, unlike CloseVideo above,
                // which sets it before.
                parameter.VideoStatus = VideoStatusEnum.Opened;
                logger.InfoFormat("打开视频设备-结束, id:{0}, name:{1}", parameter.ID, parameter.Name);
            }
            else
            {
                logger.ErrorFormat("打开视频失败, 关闭视频, code:{0}, id:{1}, name:{2}", ret, parameter.ID, parameter.Name);
                return ret;
            }
            return 0;
        }

        /// <summary>
        /// 关闭视频设备
        /// </summary>
        public int DeviceCloseVideo(IPCameraViewModel parameter)
        {
            logger.InfoFormat("关闭视频设备-开始, id:{0}, name:{1}", parameter.ID, parameter.Name);
            int ret = 0;
            try
            {
                // On success the status returns to Closed; on failure or an exception the status
                // and handle are left as they were.
                ret = InteropConstants.VideoPlayerTutk_StopVideo(parameter.PIMIhandle, 0);
            }
            catch (Exception ex)
            {
                ret = AppConstants.CODE_APP_EXCEPTION;
                logger.ErrorFormat("关闭视频设备异常, 异常信息为:{0}", ex);
                return ret;
            }
            if (ret == AppConstants.CODE_SUCCESS)
            {
                parameter.VideoStatus = VideoStatusEnum.Closed;
                logger.InfoFormat("关闭视频设备-结束, id:{0}, name:{1}", parameter.ID, parameter.Name);
            }
            else
            {
                logger.ErrorFormat("关闭视频失败, 关闭视频, code:{0}, id:{1}, name:{2}", ret, parameter.ID, parameter.Name);
                return ret;
            }
            return 0;
        }

        /// <summary>
        /// 打开音频设备
        /// </summary>
        public int DeviceOpenAudio(IPCameraViewModel parameter)
        {
            logger.InfoFormat("打开音频设备-开始, id:{0}, name:{1}", parameter.ID, parameter.Name);
            int ret = 0;
            try
            {
                // Same pattern as DeviceOpenVideo: the status changes only when the native call
                // returns success.
                ret = InteropConstants.VideoPlayerTutk_StartAudio(parameter.PIMIhandle, 0);
            }
            catch (Exception ex)
            {
                ret = AppConstants.CODE_APP_EXCEPTION;
                logger.ErrorFormat("打开音频设备异常, 异常信息为:{0}", ex);
                return ret;
            }
            if (ret == AppConstants.CODE_SUCCESS)
            {
                parameter.AudioStatus = AudioStatusEnum.Opened;
                logger.InfoFormat("打开音频设备-结束, id:{0}, name:{1}", parameter.ID, parameter.Name);
            }
            else
            {
                logger.ErrorFormat("打开音频失败, 关闭音频, code:{0}, id:{1}, name:{2}", ret, parameter.ID, parameter.Name);
                return ret;
            }
            return 0;
        }

        /// <summary>
        /// 关闭音频设备
        /// </summary>
        public int DeviceCloseAudio(IPCameraViewModel parameter)
        {
            logger.InfoFormat("关闭音频设备-开始, id:{0}, name:{1}", parameter.ID, parameter.Name);
            int ret = 0;
            try
            {
                // On success AudioStatus goes back to Closed; a nonzero code is returned without
                // changing it.
                ret = InteropConstants.VideoPlayerTutk_StopAudio(parameter.PIMIhandle, 0);
            }
            catch (Exception ex)
            {
                ret = AppConstants.CODE_APP_EXCEPTION;
                logger.ErrorFormat("关闭音频设备异常, 异常信息为:{0}", ex);
                return ret;
            }
            if (ret == AppConstants.CODE_SUCCESS)
            {
                parameter.AudioStatus = AudioStatusEnum.Closed;
                logger.InfoFormat("关闭音频设备-结束, id:{0}, name:{1}", parameter.ID, parameter.Name);
            }
            else
            {
                logger.ErrorFormat("关闭音频失败, 关闭音频, code:{0}, id:{1}, name:{2}", ret, parameter.ID, parameter.Name);
                return ret;
            }
            return 0;
        }

        /// <summary>
        /// 云台控制：Media通道不需要打开也可以
        /// </summary>
        public int DevicePTZControl(IPCameraViewModel parameter, InteropConstants.PlayerPTZCommand ptzCommand)
        {
            logger.InfoFormat("云台操作-开始, id:{0}, name:{1}", parameter.ID, parameter.Name);
            // Unlike the other Device methods this call has no try block, so an exception from the
            // native player reaches the caller.
            int ret = InteropConstants.VideoPlayerTutk_PTZAction(parameter.PIMIhandle, ptzCommand, 0);
            if (ret != AppConstants.CODE_SUCCESS)
            {
                logger.ErrorFormat("云台控制失败, 云台控制失败, code:{0}, id:{1}, name:{2}", ret, parameter.ID, parameter.Name);
                return ret;
            }
            logger.InfoFormat("云台操作-结束, id:{0}, name:{1}", parameter.ID, parameter.Name);
            return 0;
        }

        /// <summary>
        /// 加载摄像头截屏图片列表
        /// </summary>
        public void LoadCameraImageListAsync()
        {
            // Cameras are processed one after another on a single background task, so one slow
            // device delays every later thumbnail.
            Task.Factory.StartNew(()=>
            {
                // A copy, since a refresh may add cameras on the UI thread meanwhile.
                foreach (var item in IPCameraList.ToList())
                {
                    // The connection password and P2P ID are fetched again for each camera and
                    // written onto the view model before login, since LoginDevice reads them from
                    // there.
                    ConnectionPassword conPass = DataAccessor.GetConnectionPassword(item.ID, null);
                    if (conPass == null)
                    {
                        logger.WarnFormat("截图获取获取设备密码和p2pid失败，设备ID为：{0}", item.ID);
                        // Any failed step marks the camera with the offline image and skips to the
                        // next one.
                        item.CameraImage = CameraImagePath + @"\deviceOffLine.jpg";
                        continue;
                    }
                    item.Password = conPass.Password;
                    item.cszUID = conPass.P2PID;
                    int loginRet = LoginDevice(item);
                    if (loginRet != 0)
                    {
                        logger.WarnFormat("截图登录设备失败, code = {0}", loginRet);
                        item.CameraImage = CameraImagePath + @"\deviceOffLine.jpg";
                        continue;
                    }
                    // Video must be open before a frame can be captured; a failure here logs the
                    // camera out again because the login succeeded.
                    int openVideoRet = DeviceOpenVideo(item, 0);
                    if (openVideoRet != 0)
                    {
                        logger.WarnFormat("截图打开视频失败, code = {0}", openVideoRet);
                        item.CameraImage = CameraImagePath + @"\deviceOffLine.jpg";
                        LogoutDevice(item);
                        continue;
                    }
                    // Example: camera ID "42" is saved as CameraImagePath\42.jpg, the same file
                    // GetIPCameraImage looks for at startup.
                    string cameraImageFilePah = CameraImagePath + @"\" + item.ID + ".jpg";

                    // The capture writes the file on disk; on success CameraImage is not changed
                    // here, and the new file is picked up the next time the image path is read.
                    int captureRet = InteropConstants.VideoPlayerTutk_Capture(item.PIMIhandle, cameraImageFilePah, 0);
                    if (captureRet != 0)
                    {
                        logger.WarnFormat("截图失败, code = {0}", captureRet);
                        item.CameraImage = CameraImagePath + @"\deviceOffLine.jpg";
                    }
                    // Video is closed and the camera logged out whether or not the capture worked,
                    // so each camera ends this loop without a live session.
                    DeviceCloseVideo(item);
                    LogoutDevice(item);
                }
            });
        }

        /// <summary>
        /// 根据摄像头ID获取摄像头对象
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="ipCameraViewModel"></param>
        public bool GetIPCameraViewModelByID(string deviceID, out IPCameraViewModel ipCameraViewModel)
        {
            // Searches IPCameraList by exact ID and returns the first match; a null or unknown ID
            // yields false with a null out value.
            var camera = IPCameraList.FirstOrDefault(c => c.ID == deviceID);

            if (camera == null)
            {
                ipCameraViewModel = null;
                return false;
            }

            ipCameraViewModel = camera;
            return true;
        }

        /// <summary>
        /// 刷新加载设备列表
        /// </summary>
        public void RefreshDeviceList()
        {
            // Runs on a background task and only adds cameras; devices missing from the new list
            // are never removed from IPCameraList.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    logger.InfoFormat("定时刷新加载设备列表-开始, 当前时间为：{0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"));
                    var deviceList = DataAccessor.GetAllDevices();
                    logger.InfoFormat("定时刷新加载设备列表-结束, 当前时间为：{0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"));
                    // A null list means the request failed, and the current list is left
                    // unchanged.
                    if (deviceList == null)
                    {
                        logger.ErrorFormat("定时刷新时加载摄像头列表异常，获取时间:{0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"));
                        return;
                    }
                    foreach (var item in deviceList)
                    {
                        // Matching is by ID. A new camera gets its saved or default image and is
                        // added on the UI thread; a known one only takes the new PinCodeStatus, so
                        // its other fields keep their old values.
                        IPCameraViewModel existing = IPCameraList.FirstOrDefault(c => c.ID == item.ID);
                        if (existing == null)
                        {
                            item.CameraImage = GetIPCameraImage(item.ID);
                            Dispatcher.Invoke(new Action(() => IPCameraList.Add(item)));
                        }
                        else
                        {
                            existing.PinCodeStatus = item.PinCodeStatus;
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("定时刷新时加载摄像头列表异常，异常信息:{0}", ex);
                }
            });
        }


        /// <summary>
        /// 刷新打开摄像头的图片
        /// </summary>
        public void RefreshOpenedCameraImage()
        {
            // Only cameras with open video are captured, and each capture overwrites that camera's
            // ID.jpg file with the current frame.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    logger.InfoFormat("定时刷新加载打开摄像头图片-开始, 当前时间为：{0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"));
                    // Iterates over a copy, since RefreshDeviceList may add cameras on the UI
                    // thread meanwhile.
                    foreach (var item in IPCameraList.ToList())
                    {
                        if (item.VideoStatus == VideoStatusEnum.Opened)
                        {
                            string cameraImageFilePah = CameraImagePath + @"\" + item.ID + ".jpg";
                            try
                            {
                                // The inner try keeps one camera's exception from stopping the
                                // rest of the loop.
                                int captureRet = InteropConstants.VideoPlayerTutk_Capture(item.PIMIhandle, cameraImageFilePah, 0);
                                if (captureRet != 0)
                                {
                                    logger.WarnFormat("定时刷新摄像头截图失败, code = {0}", captureRet);
                                }
                                else
                                {
                                    //此处强制刷新，图片文件名字未改变
                                    item.CameraImage = null;
                                    // The path is the same each time, so it is set to null first
                                    // and then back again.
                                    item.CameraImage = cameraImageFilePah;
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.WarnFormat("定时刷新摄像头截图异常, 异常信息为:{0}", ex);
                            }
                        }
                    }
                    logger.InfoFormat("定时刷新加载打开摄像头图片-结束, 当前时间为：{0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"));
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("定时刷新摄像头图片失败，异常信息:{0}", ex);
                }
            });
        }

        /// <summary>
        /// 关闭正在加载的弹框
        /// </summary>
        public void CloseProgressWindow()
        {
            // Both steps run on the UI thread, where the timer ticks, because callers run on a
            // background task: the stopped timer opens no dialog later, and a tick that already
            // opened one has set processingMsgBox, which is closed. processingMsgBox stays null
            // when the timer never ticked, so there is nothing to close.
            this.Dispatcher.Invoke(new Action(() =>
            {
                loadingTimer.Stop();
                if (processingMsgBox != null)
                {
                    processingMsgBox.Close();
                }
            }));
        }

        /// <summary>
        /// This and the next four methods pass straight through to DataAccessor and return its
        /// result unchanged; each needs a successful Initialize.
        /// </summary>
        public string GetCurrentIP()
        {
            return DataAccessor.GetCurrentIP();
        }

        public string UpLoadLog()
        {
            return DataAccessor.UpLoadLog();
        }

        public bool IsDeviceOnLine(string deviceID)
        {
            return DataAccessor.IsDeviceOnLine(deviceID);
        }

        public bool DeviceAwaken(string deviceID)
        {
            return DataAccessor.DeviceAwaken(deviceID);
        }

        public bool RefreshToken()
        {
            return DataAccessor.RefreshToken();
        }
        #endregion

        #region assistant methods
        /// <summary>
        /// Opens the channel only when the view model says it is closed and marks it Opened on
        /// success. When it is already open, nothing is sent and true is returned.
        /// </summary>
        private bool OpenIPCameraChannelIfClosed(IPCameraViewModel dev)
        {
            //判断媒体流通道是否已经打开，如果已经打开则无需再次打开
            if (dev.ChannelStatus == ChannelStatusEnum.Closed)
            {
                // Buffer sizes and timeouts come from AppCfg, and the credentials from the view
                // model. The two casts to uint reinterpret a negative int, so -1 would become
                // 4294967295.
                IPCameraChannelConfigTutk openParam = new IPCameraChannelConfigTutk(dev.ID)
                {
                    AudioBufferSize = AppCfg.AudioBufferSize,
                    VideoBufferSize = AppCfg.VideoBufferSize,
                    ConnectTimeout = (uint)AppCfg.ConnectTimeout,
                    RecvBufferSize = AppCfg.ReceiveBufferSize,
                    ReceiveTimeout = (uint)AppCfg.ReceiveTimeout,
                    KeepAliveInterval = AppCfg.KeepAliveInterval,
                    cszUID = dev.cszUID,
                    Account = dev.Account,
                    Password = dev.Password
                };
                int ret = IPCameraMgr.OpenIPCameraChannel(openParam);
                if (ret != AppConstants.CODE_SUCCESS)
                {
                    // On failure ChannelStatus is left Closed, so the next media request tries to
                    // open the channel again.
                    return false;
                }
            }
            dev.ChannelStatus = ChannelStatusEnum.Opened;
            return true;
        }

        private string GetIPCameraImage(string deviceID)
        {
            // Example: ID "42" gives CameraImagePath\42.jpg when that file exists, otherwise the
            // shared default.jpg. Paths are joined with a backslash rather than Path.Combine.
            var ipImage = CameraImagePath + @"\" + deviceID + ".jpg";

            if (File.Exists(ipImage))
            {
                return ipImage;
            }
            return CameraImagePath + @"\default.jpg";
        }
        #endregion

        #region EventHandle
        /// <summary>
        /// Subscribed in Initialize and removed in Release; the body is empty, so media data events
        /// from IPCameraMgr change nothing here.
        /// </summary>
        private void IPCameraMgr_MediaDataReceived(IIPCameraChannel channel, DataReceivedEventArgs arg)
        {
        }
        #endregion
    }
}
