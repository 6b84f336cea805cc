/*
 * Drives a test window for IP cameras through the shared AppContext.Context. A background task
 * fills the device tree from the data accessor. The selected device can then be opened into the
 * selected viewport, steered with pan and zoom commands, switched between quality levels, or used
 * for voice calls. The static constructor initializes that context from the embedded AppConfig.xml
 * before any instance exists. Device commands get their target from
 * DeviceListUserControl.TryGetSelectedDevice and stop when nothing is selected. Progress and
 * results go to the message box through ShowMessage, and GetMessage turns result codes into text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using JalmeBex.Utility.Misc;
using log4net;
using VideoClient.Configs;
using VideoClient.IPCameraManager.CommandParameters;
using VideoClient.IPCameraManager.Enumeration;
using VideoClient.IPCameraManager.IPCameraChannel;
using VideoClient.UserControls.Viewport;
using VideoClient.Utils;
using VideoClient.ViewModels;

namespace VideoClient
{
    /// <summary>
    /// TestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TestWindow
    {
        /// <summary>
        /// Runs once, before the type is first used, so every window instance shares one
        /// initialized context. If the embedded resource cannot be read, Initialize is never called
        /// and AppContext.Context is left as it was.
        /// </summary>
        static TestWindow()
        {
            string fileContent;
            if (ClientUtils.TryReadEmbeddedResource("VideoClient.Configs.AppConfig.xml", out fileContent))
            {
                var appConfig = XmlHelper.Parse<AppConfig>(fileContent);

                // The first argument is passed as null, so the parsed configuration is the only
                // input given to the context here.
                AppContext.Context.Initialize(null, appConfig);
            }
        }

        private static ILog logger = LogManager.GetLogger("TestWindow");

        /// <summary>
        /// Passes through to the context's tree view model, so the tree filled by this window is
        /// the same one the context searches when looking devices up by ID.
        /// </summary>
        public TreeViewModel IPCameraTreeViewModel { get { return AppContext.Context.IPCameraTreeViewModel; } }

        public TestWindow()
        {
            InitializeComponent();
            // Subscribed once per window, so closing any pane first stops that pane's stream and
            // then closes the pane.
            ViewportLayoutUserControl.ViewportButtonCloseClick += ViewportLayoutUserControl_ViewportButtonCloseClick;
        }

        /// <summary>
        /// For a video pane, finds the device by the pane's DeviceID and closes both video and
        /// audio. The pane is closed in every case, including when the device is no longer in the
        /// tree; that case is only logged.
        /// </summary>
        void ViewportLayoutUserControl_ViewportButtonCloseClick(ViewportUserControl viewport)
        {
            if (viewport.DataSource.Type == DataSourceTypeEnum.Video)
            {
                // The Type check above is what makes this cast non-null for video panes.
                var videoDataSource = viewport.DataSource as VideoDataSource;
                IPCameraViewModel deviceViewModel;
                if (AppContext.Context.IPCameraTreeViewModel.TryGetDeviceViewModel(videoDataSource.DeviceID, out deviceViewModel))
                {
                    AppContext.Context.CloseVideo(deviceViewModel);
                    AppContext.Context.CloseAudio(deviceViewModel);
                }
                else
                {
                    logger.WarnFormat("关闭视频失败, 不存在设备, DeviceID = {0}", videoDataSource.DeviceID);
                }
            }
            viewport.Close();
        }

        private void ButtonGetDeviceList_Click(object sender, RoutedEventArgs e)
        {
            ShowMessage("正在搜索设备列表");

            // The tree is rebuilt from scratch on each search, and VirtualRoot is the only root
            // while the background fetch runs.
            IPCameraTreeViewModel.Roots.Clear();
            IPCameraTreeViewModel.Roots.Add(TreeViewModel.VirtualRoot);
            // The device query runs off the UI thread so the window stays responsive. If it
            // throws, the exception stays inside the task, VirtualRoot remains and no success
            // message appears.
            Task.Factory.StartNew(() =>
            {
                var deviceList = AppContext.Context.DataAccessor.GetAllDevicesEx();

                // Roots is bound to the UI, so it must be changed on the dispatcher thread. Invoke
                // also blocks the task until the change is done, so the second Invoke runs after
                // all children are added.
                Dispatcher.Invoke(new Action(() =>
                {
                    IPCameraTreeViewModel.Roots.Remove(TreeViewModel.VirtualRoot);
                    foreach (var ipCameraViewModel in deviceList)
                    {
                        IPCameraTreeViewModel.AddChild(ipCameraViewModel);
                    }
                }));

                Dispatcher.Invoke(new Action(() =>
                {
                    // The binding is set after the children are added, so the tree shows the
                    // complete list at once.
                    DeviceListUserControl.TreeViewIPCameraList.ItemsSource = IPCameraTreeViewModel.Roots;

                    ShowMessage("搜索设备列表成功");
                }));
            });
        }

        /// <summary>
        /// Order matters here. The pane is opened with a VideoDataSource first because its Filler
        /// becomes the frame handler passed to OpenVideo, and audio is requested only after video
        /// succeeds. A pane that is already playing is closed first so it can take the new source.
        /// </summary>
        private void ButtonOpenVideo_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (!DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                return;
            }

            var viewport = ViewportLayoutUserControl.GetSelectedViewport();
            // 检测是否选择了一个 Viewport, 如果没有, 返回
            if (viewport == null)
            {
                ShowMessage("请先选择一个窗格");
                return;
            }

            // 检测viewport是否已经播放
            if (viewport.Status == ViewportStatusEnum.Opened)
            {
                viewport.Close();
            }

            var videoDataSource = new VideoDataSource();
            videoDataSource.DeviceID = deviceViewModel.ID;
            // 在Viewport中打开VideoDataSource
            var result = viewport.Open(videoDataSource);
            if (result != AppConstants.CODE_SUCCESS)
            {
                ShowMessage("打开Viewport失败, code = {0}", result);
                return;
            }

            // 设备现有的帧渲染器给相机，给设备发送打开直播请求
            var openVideoParameter = new OpenVideoParameter();
            openVideoParameter.DeviceID = deviceViewModel.ID;
            // The as-cast yields null if the pane's filler does not implement IAVFrameHandler.
            openVideoParameter.AVFrameHandler = viewport.Filler as IPCameraManager.AVFrameHandler.IAVFrameHandler;
            result = AppContext.Context.OpenVideo(openVideoParameter);
            if (result != AppConstants.CODE_SUCCESS) // 控制台输出日志
            {
                ShowMessage("打开视频失败, 请看控制台的日志");
                return;
            }
            ShowMessage("打开视频成功");
            // An audio failure is reported, but the video that is already open keeps running.
            result = AppContext.Context.OpenAudio(deviceViewModel);
            if (result != AppConstants.CODE_SUCCESS) // 控制台输出日志
            {
                ShowMessage("打开音频失败, 请看控制台的日志");
                return;
            }
        }

        /// <summary>
        /// The four arrow handlers differ only in Direction. Each sends one Pan command for the
        /// selected device, and does nothing when no device is selected.
        /// </summary>
        private void ButtonTop_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                var ptzControlParameter = new PTZControlParameter();
                ptzControlParameter.DeviceID = deviceViewModel.ID;
                ptzControlParameter.Direction = PanDirectionEnum.Up;
                ptzControlParameter.Type = PTZTypeEnum.Pan;
                AppContext.Context.PTZControl(ptzControlParameter, deviceViewModel);
            }
        }

        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                var ptzControlParameter = new PTZControlParameter();
                ptzControlParameter.DeviceID = deviceViewModel.ID;
                ptzControlParameter.Direction = PanDirectionEnum.Down;
                ptzControlParameter.Type = PTZTypeEnum.Pan;
                AppContext.Context.PTZControl(ptzControlParameter, deviceViewModel);
            }
        }

        private void ButtonLeft_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                var ptzControlParameter = new PTZControlParameter();
                ptzControlParameter.DeviceID = deviceViewModel.ID;
                ptzControlParameter.Direction = PanDirectionEnum.Left;
                ptzControlParameter.Type = PTZTypeEnum.Pan;
                AppContext.Context.PTZControl(ptzControlParameter, deviceViewModel);
            }
        }

        private void ButtonRight_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                var ptzControlParameter = new PTZControlParameter();
                ptzControlParameter.DeviceID = deviceViewModel.ID;
                ptzControlParameter.Direction = PanDirectionEnum.Right;
                ptzControlParameter.Type = PTZTypeEnum.Pan;

                AppContext.Context.PTZControl(ptzControlParameter, deviceViewModel);
            }
        }

        /// <summary>
        /// Both quality handlers pass just the device ID and a VideoQualityEnum value, Smooth here
        /// and HD below, to the context.
        /// </summary>
        private void ButtonSwitchSmooth_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                AppContext.Context.SwitchVideoQuality(deviceViewModel.ID, VideoQualityEnum.Smooth);
            }
        }

        private void ButtonSwitchHD_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                AppContext.Context.SwitchVideoQuality(deviceViewModel.ID, VideoQualityEnum.HD);
            }
        }

        /// <summary>
        /// Zoom sends the fixed center values 250 and 50 for every device and sets no Direction.
        /// </summary>
        private void ButtonZoom_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                var ptzControlParameter = new PTZControlParameter();
                ptzControlParameter.DeviceID = deviceViewModel.ID;
                ptzControlParameter.Type = PTZTypeEnum.Zoom;
                ptzControlParameter.ZoomCenterX = 250;
                ptzControlParameter.ZoomCenterY = 50;
                AppContext.Context.PTZControl(ptzControlParameter, deviceViewModel);
            }
        }

        private void ButtonStartRecord_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (!DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                return;
            }

            var startRecordParameter = new StartRecordParameter();
            startRecordParameter.DeviceID = deviceViewModel.ID;
        }

        private void ButtonStopRecord_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (!DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                return;
            }
        }

        /// <summary>
        /// msg is a composite format string, so literal braces in it would have to be doubled.
        /// Scrolling to the end keeps the newest line visible.
        /// </summary>
        private void ShowMessage(string msg, params object[] param)
        {
            TextBoxMessage.AppendText(string.Format(msg, param) + Environment.NewLine);
            ScrollViewerMessage.ScrollToEnd();
        }

        /// <summary>
        /// Starting and stopping a voice call and closing the media channel all report their
        /// integer result through GetMessage. Each one says so when no device is selected.
        /// </summary>
        private void ButtonStartCalling_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (!DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                ShowMessage("请选择一个设备");
                return;
            }

            var commandResult = AppContext.Context.StartVoiceCall(deviceViewModel);

            ShowMessage(GetMessage(commandResult));
        }

        private void ButtonStopCalling_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (!DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                ShowMessage("请选择一个设备");
                return;
            }

            var commandResult = AppContext.Context.StopVoiceCall(deviceViewModel);

            ShowMessage(GetMessage(commandResult));
        }

        private void ButtonCloseMediaChannel_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (!DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                ShowMessage("请选择一个设备");
                return;
            }

            var commandResult = AppContext.Context.IPCameraMgr.CloseIPCameraChannel(deviceViewModel.ID);

            ShowMessage(GetMessage(commandResult));
        }

        /// <summary>
        /// Only CODE_SUCCESS maps to the success text. Any other code c gives the failure text with
        /// c appended; for example, 7 becomes "操作失败, code = 7" when 7 is not CODE_SUCCESS.
        /// </summary>
        private string GetMessage(int code)
        {
            switch (code)
            {
                case AppConstants.CODE_SUCCESS:
                    return "操作成功";
            }

            return string.Format("操作失败, code = {0}", code);
        }

        private void ButtonCloseVideo_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (!DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                return;
            }

            // Stops the stream in the context before any pane is touched. Because of the break,
            // only the first pane showing this device ID is closed.
            AppContext.Context.CloseVideo(deviceViewModel);
            VideoDataSource videoDataSource;

            foreach (var viewport in ViewportLayoutUserControl.ViewportList)
            {
                // The as-cast skips panes that have no data source or a non-video source, such as
                // a ButtonDataSource.
                videoDataSource = viewport.DataSource as VideoDataSource;
                if (videoDataSource != null && videoDataSource.DeviceID == deviceViewModel.ID)
                {
                    viewport.Close();
                    break;
                }
            }
        }

        private void ButtonOpenMediaChannel_Click(object sender, RoutedEventArgs e)
        {
            IPCameraViewModel deviceViewModel;
            if (!DeviceListUserControl.TryGetSelectedDevice(out deviceViewModel))
            {
                return;
            }

            // Opens the channel directly on the camera manager with fixed settings:
            // AudioBufferSize 1024, VideoBufferSize 500*1024 = 512000, ConnectTimeout 20*1000 =
            // 20000, RecvBufferSize 2048, ReceiveTimeout 3*1000 = 3000 and KeepAliveInterval
            // 1*1000 = 1000.
            AppContext.Context.IPCameraMgr.OpenIPCameraChannel(new IPCameraChannelConfigTutk(deviceViewModel.ID)
                                                                   {
                                                                       AudioBufferSize = 1024, VideoBufferSize = 500*1024, ConnectTimeout = 20*1000, RecvBufferSize = 2048,
                                                                       ReceiveTimeout = 3*1000,
                                                                       KeepAliveInterval = 1*1000
                                                                   });
        }

        private void ButtonOpenViewport_Click(object sender, RoutedEventArgs e)
        {
            var viewPort = ViewportLayoutUserControl.GetSelectedViewport();
            if (viewPort != null)
            {
                // Fills the selected pane with a ButtonDataSource instead of a video source, and
                // does nothing when no pane is selected.
                viewPort.Open(new ButtonDataSource());
            }
        }

        private void ButtonGetSelectedViewportSize_Click(object sender, RoutedEventArgs e)
        {
            var viewPort = ViewportLayoutUserControl.GetSelectedViewport();
            if (viewPort != null)
            {
                // Reports the pane's Size as currently stored, and does nothing when no pane is
                // selected.
                ShowMessage("当前选中的Viewport宽度 = {0}, 高度 = {1}", viewPort.Size.Width, viewPort.Size.Height);
            }
        }

        private void ButtonFullSize_Click(object sender, RoutedEventArgs e)
        {
            var viewport = ViewportLayoutUserControl.GetSelectedViewport();
            if (viewport == null)
            {
                return;
            }

            // Maximizing the pane and collapsing the device list and message box together give the
            // pane the whole window. ButtonRestoreViewport_Click undoes both steps.
            ViewportLayoutUserControl.MaxmizedViewport(viewport);
            
            DeviceListUserControl.Visibility = Visibility.Collapsed;
            GroupBoxMessageOutput.Visibility = Visibility.Collapsed;
        }

        private void ButtonRestoreViewport_Click(object sender, RoutedEventArgs e)
        {
            ViewportLayoutUserControl.RestoreMaxmizedViewport();

             DeviceListUserControl.Visibility = Visibility.Visible;
            GroupBoxMessageOutput.Visibility = Visibility.Visible;
                
        }
    }
}
