/*
 * Hosts a native video player inside a child panel of a WinForms user control, feeds it raw audio
 * and video frames, and sizes and centres that panel to a configured aspect ratio. Initialize
 * starts the player on the panel's window handle and keeps the returned player handle; the frame
 * methods pass buffers to that handle, and Release stops it. SetVideoPanelSize records the video
 * size and SetVideoPanelResize refits after the control changes size; both run CaculateFitSize on
 * the UI thread. Clicks, moves and drops on the panel or the control are re-raised to subscribers
 * with the control itself, or the dropped camera, as the argument.
 */
using System;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Drawing;
using VideoClient.Interop;
using VideoClient.IPCameraManager.AVFrameHandler;
using VideoClient.ViewModels;
using VideoClient.ViewModels.Enumeration;
using VideoClient.DragDrop;


namespace VideoClient.UserControls.Viewport
{
    /// <summary>
    /// Acts both as a viewport filler, opened and closed with a data source, and as a frame handler
    /// that receives decoded media buffers.
    /// </summary>
    public class VideoFiller : UserControl, IViewportFiller, IAVFrameHandler
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger("VideoFiller");


        #region 事件

        /// <summary>
        /// MouseLeftClick
        /// </summary>
        public event Action<object> MouseLeftClick;

        /// <summary>
        /// MouseLeftDoubleClick
        /// </summary>
        public event Action<object> MouseLeftDoubleClick;

        /// <summary>
        /// 鼠标移动时触发的事件
        /// </summary>
        public new event Action<object> MouseMove;

        /// <summary>
        /// 关闭按钮
        /// </summary>
        public event Action<object> ButtonCloseClick;

        /// <summary>
        /// 加载
        /// </summary>
        public event Action<object> Loaded;

        /// <summary>
        /// 拖拽
        /// </summary>
        public event Action<IPCameraViewModel> DropAction;

        #endregion


        #region 字段

        /// <summary>
        /// Set to this control's own Size when fitting; cleared by Close and Destroy.
        /// </summary>
        private Size? ContainerSize = null;     //控件尺寸
        /// <summary>
        /// Video size given to SetVideoPanelSize; while it has no value SetVideoPanelResize does
        /// nothing, and Close does not clear it.
        /// </summary>
        private Size? PlayerSize = null;        //视频大小

        private Color ControlBackgroud = ColorTranslator.FromHtml("#161718");

        private VideoDataSource dataSource = null;

        /// <summary>
        /// Becomes Opened only after a successful Initialize and Closed at the start of Release.
        /// </summary>
        private HandlerStatusEnum avHandlerStatus = HandlerStatusEnum.Closed;

        /// <summary>
        /// Never reset, so Loaded is raised at most once per instance, by whichever of
        /// HandleVideoFrame or LoadVoideo runs first.
        /// </summary>
        private bool isLoaded = false;

        /// <summary>
        /// Player handle written by the native start call and used for every input and for the stop
        /// call.
        /// </summary>
        private int playHwnd;

        private int panelVideoHostHandle;

        protected bool isVisible;

        private System.ComponentModel.IContainer components = null;

        private MyPanel PanelVideoHost;

        #endregion


        #region ctor

        public VideoFiller()
        {
            // Must run first, because InitializeUserControl uses the panel it creates.
            InitializeComponent();
            InitializeUserControl();
        }

        private void InitializeUserControl()
        {
            this.PanelVideoHost.DropAction += PanelVideoHost_DropAction;
            // Reading Handle makes the panel create its window now, so the handle exists before
            // Initialize passes it to the player.
            this.panelVideoHostHandle = this.PanelVideoHost.Handle.ToInt32();
        }

        private void NotifyDropAction(IPCameraViewModel ipCamera)
        {
            if (this.DropAction != null) this.DropAction(ipCamera);
        }

        #endregion


        #region 方法

        public int Open(ViewportDataSource dataSource)
        {
            // The cast uses as, so a data source of another type leaves the field null; Open
            // always returns 0.
            this.dataSource = dataSource as VideoDataSource;

            return 0;
        }

        public int Close()
        {
            this.dataSource = null;
            this.ContainerSize = null;
            return 0;
        }

        public int Destroy()
        {
            this.ContainerSize = null;
            return 0;
        }

        public void SetVisibility(bool value)
        {
            this.isVisible = value;
        }

        /// <summary>
        /// The parameter is the video size; the container size is taken from this control's current
        /// Size instead.
        /// </summary>
        public void SetVideoPanelSize(Size containerSize)
        {
            // Invoke runs the block on the UI thread and waits for it, since the panel's size and
            // location may only be changed there.
            this.Invoke(new Action(() =>
            {
                this.ContainerSize = this.Size;
                this.PlayerSize = containerSize;

                this.CaculateFitSize(this.ContainerSize.Value, this.PlayerSize.Value);
                this.BackColor = ControlBackgroud;
            }));
        }

        //控件大小发生变化
        public void SetVideoPanelResize()
        {
            this.Invoke(new Action(() =>
            {
                // Without a video size there is no ratio to fit.
                if (!this.PlayerSize.HasValue) return;

                this.ContainerSize = this.Size;
                this.CaculateFitSize(this.ContainerSize.Value, this.PlayerSize.Value);
            }));
        }

        /// <summary>
        /// 计算最佳比例，视频框在容器中居中
        /// </summary>
        /// <param name="containerSize">容器Size</param>
        /// <param name="playerSize">播放器Size</param>
        private void CaculateFitSize(Size containerSize, Size playerSize)
        {
            // The default is the whole container, kept when Auto meets a zero video dimension or a
            // fixed ratio meets a zero container height.
            Size resultSize = containerSize;

            // Read from the app configuration on each call, so a changed setting applies at the
            // next size or resize call.
            VideoScaleEnum videoScale = (VideoScaleEnum)AppContext.Context.AppCfg.VideoScale;

            switch (videoScale)
            {
                case VideoScaleEnum.Auto:
                    {
                        if (playerSize.Height > 0 && playerSize.Width > 0)
                        {
                            // For a container 1000x500 (ratio 2) and a video 640x480 (1.33), the
                            // container is wider, so the height is kept and the width is
                            // 640*500/480 = 666 by integer division; otherwise the width is kept
                            // and the height is scaled.
                            if (((float)containerSize.Width / (float)containerSize.Height) > ((float)playerSize.Width / (float)playerSize.Height))
                            {
                                resultSize = new Size((playerSize.Width * containerSize.Height) / playerSize.Height, containerSize.Height);
                            }
                            else
                            {
                                resultSize = new Size(containerSize.Width, containerSize.Width * playerSize.Height / playerSize.Width);
                            }
                        }
                    }
                    break;
                case VideoScaleEnum.Full:
                    {
                        // Docking makes the panel fill the control, so resultSize is not applied
                        // for Full.
                        this.PanelVideoHost.Dock = DockStyle.Fill;
                    }
                    break;
                case VideoScaleEnum.Four_Three:
                    {
                        if (containerSize.Height > 0)
                        {
                            // For a container 800x400 (ratio 2 > 1.33) the result is 533x400; for
                            // 600x600 it is 600x450.
                            if (((float)containerSize.Width / (float)containerSize.Height) > ((float)4 / (float)3))
                            {
                                resultSize = new Size((4 * containerSize.Height) / 3, containerSize.Height);
                            }
                            else
                            {
                                resultSize = new Size(containerSize.Width, containerSize.Width * 3 / 4);
                            }
                        }
                    }
                    break;
                case VideoScaleEnum.Sixteen_Nie:
                    {
                        if (containerSize.Height > 0)
                        {
                            // For a container 800x600 (ratio 1.33 < 1.78) the width is kept and
                            // the result is 800x450.
                            if (((float)containerSize.Width / (float)containerSize.Height) > ((float)16 / (float)9))
                            {
                                resultSize = new Size((16 * containerSize.Height) / 9, containerSize.Height);
                            }
                            else
                            {
                                resultSize = new Size(containerSize.Width, containerSize.Width * 9 / 16);
                            }
                        }
                    }
                    break;
            }

            if (videoScale != VideoScaleEnum.Full)
            {
                // Undoes the docking of an earlier Full, which would hold the size below.
                this.PanelVideoHost.Dock = DockStyle.None;
                this.PanelVideoHost.Size = resultSize;

                // Centres the panel: a 666-wide panel in a 1000-wide control gets left = 167, and
                // an axis the panel fills gets 0.
                int left = (this.Width - this.PanelVideoHost.Size.Width) / 2;

                int top = (this.Height - this.PanelVideoHost.Size.Height) / 2;

                this.PanelVideoHost.Location = new Point(left, top);
            }
        }

        #endregion


        #region 属性

        public HandlerStatusEnum Status
        {
            get
            {
                return this.avHandlerStatus;
            }
        }

        #endregion


        #region IAVFrameHandler 成员

        public int Initialize()
        {
            try
            {
                // The native player renders into the panel's window and returns its own handle
                // through playHwnd.
                int imi_ret = InteropConstants.VideoPlayer_StartRealPlayer4Input(this.panelVideoHostHandle, null, 1, out this.playHwnd, 0);

                if (0 != imi_ret)
                {
                    logger.WarnFormat("VideoPlayer_StartRealPlayer4Input失败, imi_retcode = {0}, 失败信息 = {1}", imi_ret, InteropConstants.GetVideoPlayerErrorMessage(imi_ret));
                    // On failure the status keeps its previous value and 1 is returned.
                    return 1;
                }

                this.avHandlerStatus = HandlerStatusEnum.Opened;
            }
            catch (Exception ex)
            {
                // An exception is logged and reported as a failure, like a failed start; the status
                // is left unchanged.
                logger.Error("VideoRenderer.Start异常", ex);
                return 1;
            }

            return 0;
        }

        public int Release()
        {
            try
            {
                // Set before stopping, so the handler reports Closed even if the stop call fails
                // or throws; Release always returns 0.
                this.avHandlerStatus = HandlerStatusEnum.Closed;

                int imi_ret = InteropConstants.VideoPlayer_StopRealPlayer(this.playHwnd, 0);
                if (0 != imi_ret)
                {
                    logger.WarnFormat("VideoPlayer_StopRealPlayer失败, imi_retcode = {0}, 失败信息 = {1}", imi_ret, InteropConstants.GetVideoPlayerErrorMessage(imi_ret));
                }
            }
            catch (Exception ex)
            {
                logger.Error("VideoRenderer.Stop异常", ex);
            }

            return 0;
        }


        /// <summary>
        /// The first frame raises Loaded once; input errors are only logged, and 0 is returned in
        /// every case.
        /// </summary>
        public int HandleVideoFrame(IntPtr mediaData, int dataLength, IntPtr frameInfo)
        {
            if (!this.isLoaded)
            {
                this.isLoaded = true;

                if (this.Loaded != null) this.Loaded(this);
            }

            int imi_ret = InteropConstants.VideoPlayer_InputData(this.playHwnd, mediaData, dataLength, frameInfo, InteropConstants.FrameDataType.FT_VIDEO);

            if (0 != imi_ret)
            {
                logger.WarnFormat("VideoPlayer_InputData失败, imi_retcode = {0}, 失败信息 = {1}", imi_ret, InteropConstants.GetVideoPlayerErrorMessage(imi_ret));
            }

            return 0;
        }

        /// <summary>
        /// Unlike video frames, audio frames do not set isLoaded or raise Loaded.
        /// </summary>
        public int HandleAudioFrame(IntPtr audioData, int dataLength, IntPtr frameInfo)
        {
            int imi_ret = InteropConstants.VideoPlayer_InputData(this.playHwnd, audioData, dataLength, frameInfo, InteropConstants.FrameDataType.FT_AUDIO);

            if (0 != imi_ret)
            {
                logger.WarnFormat("VideoPlayer_InputData失败, imi_retcode = {0}, 失败信息 = {1}", imi_ret, InteropConstants.GetVideoPlayerErrorMessage(imi_ret));
            }

            return 0;
        }

        /// <summary>
        /// Raises Loaded without a frame, sharing the isLoaded flag with HandleVideoFrame.
        /// </summary>
        public int LoadVoideo()
        {

            if (!this.isLoaded)
            {
                this.isLoaded = true;

                if (this.Loaded != null) this.Loaded(this);
            }

            return 0;
        }

        #endregion


        #region 事件

        public void LoadEvent()
        {
            // InitializeComponent already attaches this handler, so it is removed first and a
            // double-click raises MouseLeftDoubleClick once however often this is called.
            this.PanelVideoHost.DoubleClick -= new EventHandler(PanelVideoHost_DoubleClick);
            this.PanelVideoHost.DoubleClick += new EventHandler(PanelVideoHost_DoubleClick);
        }


        /// <summary>
        /// The new delegate equals the attached one, so this detaches it, and panel double-clicks
        /// raise nothing until LoadEvent runs again.
        /// </summary>
        public void UnLoadEvent()
        {
            this.PanelVideoHost.DoubleClick -= new EventHandler(PanelVideoHost_DoubleClick);
        }

        #endregion


        #region 方法

        /// <summary>
        /// 关闭播放
        /// </summary>
        private void ButtonClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.ButtonCloseClick != null)
            {
                ButtonCloseClick(this);
            }
        }

        /// <summary>
        /// 鼠标单击事件
        /// </summary>
        private void PanelVideoHost_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.MouseLeftClick != null)
            {
                MouseLeftClick(this);
            }
        }

        /// <summary>
        /// 鼠标双击事件
        /// </summary>
        private void PanelVideoHost_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.MouseLeftDoubleClick != null)
            {
                MouseLeftDoubleClick(this);
            }
        }

        /// <summary>
        /// Attached in InitializeComponent; reports clicks on the panel, which this control's own
        /// OnMouseClick does not receive.
        /// </summary>
        private void PanelVideoHost_Click(object sender, EventArgs e)
        {
            if (this.MouseLeftClick != null)
            {
                MouseLeftClick(this);
            }
        }

        private void PanelVideoHost_DoubleClick(object sender, EventArgs e)
        {
            if (this.MouseLeftDoubleClick != null)
            {
                MouseLeftDoubleClick(this);
            }
        }

        /// <summary>
        /// 拖拽
        /// </summary>
        private void PanelVideoHost_DropAction(DropInfo dropInfo)
        {
            // Only camera view models are forwarded; drops of any other data are ignored.
            if (dropInfo.Data is IPCameraViewModel)
            {
                NotifyDropAction(dropInfo.Data as IPCameraViewModel);
            }
        }

        /// <summary>
        ///  窗口关闭
        /// </summary>
        private void videoPlayer_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Left clicks on the area outside the host panel are reported too.
            base.OnMouseClick(e);
            // Only the left button is reported here, whereas OnMouseDoubleClick below reports a
            // double-click with any button.
            if (e.Button == MouseButtons.Left && this.MouseLeftClick != null)
            {
                MouseLeftClick(this);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (this.MouseLeftDoubleClick != null)
            {
                MouseLeftDoubleClick(this);
            }
        }

        /// <summary>
        /// Moves over the child panel go to the panel, not here, so this reports only moves over
        /// the area around it, passing the control rather than the mouse position.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this.MouseMove != null)
            {
                MouseMove(this);
            }
        }

        #endregion


        #region 属性

        /// <summary>
        /// The panel's window handle as cached at construction.
        /// </summary>
        public int VideoHandle
        {
            get { return this.panelVideoHostHandle; }
        }

        #endregion


        #region 组件

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Panel and control start at the same designer size; CaculateFitSize later changes the
        /// panel's size, location and docking.
        /// </summary>
        private void InitializeComponent()
        {
            this.PanelVideoHost = new MyPanel();
            this.SuspendLayout();
            // 
            // PanelVideoHost
            // 
            this.PanelVideoHost.AllowDrop = true;
            this.PanelVideoHost.Location = new Point(0, 0);
            this.PanelVideoHost.Margin = new Padding(0);
            this.PanelVideoHost.Name = "PanelVideoHost";
            this.PanelVideoHost.Size = new Size(983, 692);
            this.PanelVideoHost.TabIndex = 0;
            this.PanelVideoHost.Click += new EventHandler(this.PanelVideoHost_Click);
            this.PanelVideoHost.DoubleClick += new EventHandler(this.PanelVideoHost_DoubleClick);
            // 
            // VideoFiller
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.PanelVideoHost);
            this.Name = "VideoFiller";
            this.Size = new Size(983, 692);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
