/*
 * Hosts one viewport cell: a title strip above a fill area where a filler control, a loading
 * animation, an error view or a password prompt is swapped in and out. Open stores the data
 * source, shows the title and a centred loading animation, builds a filler for the source type
 * through ViewportFillerFactory, adds it to the fill area, marks the status Opening and returns
 * the filler's own Open result. The filler's Loaded event later removes the animation, and Close
 * clears both panels and resets the status to Closed. Clicks, drops and close or refresh requests
 * from the filler, the panels and the hosted WPF views are raised again as this control's own
 * events, so owners subscribe only here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using VideoClient.DragDrop;
using VideoClient.DataAccess.QuabeTix.DataModel;

namespace VideoClient.UserControls.Viewport
{
    public partial class ViewportUserControl : UserControl
    {
        #region Member Fields

        private static log4net.ILog logger = log4net.LogManager.GetLogger("ViewportUserControl");

        static Color highlightColor = System.Drawing.ColorTranslator.FromHtml("#3D80E5");

        /// <summary>
        /// These pens are static, so every viewport shares the same objects. The border pens read
        /// VIEWPORT_BORDER_WIDTH once, at type initialization, so assigning that public field later
        /// does not change their width.
        /// </summary>
        static Pen BackgroundPen = new Pen(highlightColor, 1);
        public static Color VIEWPORT_NORMAL_BORDER_COLOR = Color.FromArgb(120, 124, 125);
        public static int VIEWPORT_BORDER_WIDTH = 3;
        static Pen HightlightBorderPen = new Pen(highlightColor, VIEWPORT_BORDER_WIDTH);
        static Pen NormalBorderPen = new Pen(VIEWPORT_NORMAL_BORDER_COLOR, VIEWPORT_BORDER_WIDTH);

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Open sets Opening and Close sets Closed, but Opened is never assigned in this class.
        /// Double clicks from the filler are therefore forwarded only after an owner sets Status to
        /// Opened through the property.
        /// </summary>
        private ViewportStatusEnum status = ViewportStatusEnum.Closed;
        private bool isSelected = false;
        private bool isVisible;
        private Size playerSize;

        /// <summary>
        /// Null before Open and after Close. Open adds it to PanelFiller as a Control, so each
        /// filler type must derive from Control.
        /// </summary>
        private IViewportFiller currentFiller;
        private ViewportDataSource dataSource;
        private ElementHost elementHostTitle;
        private ViewportTitleUserControl viewportTitleUserControl;
        private ElementHost elementHostLoading;
        private FrameAnimationUserControl frameAnimationUserControl;
        private ElementHost elementHostSetError;
        private SetErrorUserControl setErrorUserControl;
        private ElementHost elementHostPasswordVerification;
        private PasswordVerificationUserControl passwordVerificationUserControl;
        /// <summary>
        /// Built once from BackColor in InitializeUserControl, so later BackColor changes do not
        /// reach the animation background.
        /// </summary>
        private System.Windows.Media.SolidColorBrush frameAnimationBackColor;

        #endregion

        #region Constructors and Initialize Functions...

        public ViewportUserControl()
        {
            // InitializeComponent must run first, because InitializeUserControl subscribes to
            // PanelFiller events and PanelFiller is created there.
            InitializeComponent();
            InitializeUserControl();
        }

        private void InitializeUserControl()
        {
            //Load the UserControl...
            this.LoadUserControl();

            // LoadUserControl has to run before these lines, since it creates
            // frameAnimationUserControl, which is hooked below.
            this.PanelFiller.Click += new System.EventHandler(this.PanelFiller_Click);
            this.PanelFiller.DoubleClick += new System.EventHandler(this.PanelFiller_DoubleClick);
            this.PanelFiller.DropAction += new Action<DropInfo>(PanelFiller_DropAction);

            this.frameAnimationUserControl.MouseLeftButtonDown += new MouseButtonEventHandler(frameAnimationUserControl_MouseLeftButtonDown);
            this.frameAnimationUserControl.MouseDoubleClick += new MouseButtonEventHandler(frameAnimationUserControl_MouseDoubleClick);
            this.frameAnimationBackColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(this.BackColor.R, this.BackColor.G, this.BackColor.B));
            // Each viewport gets its own LockView object; nothing in this class locks on it.
            this.LockView = new object();
        }
        
        /// <summary>
        /// Creates the WPF views and their ElementHosts once without placing them in any panel.
        /// Open, Reloading, SetErrorMessage and ShowPasswordVerification add them on demand, and
        /// clearing the panels removes them, so the same instances are reused across open and close
        /// cycles.
        /// </summary>
        private void LoadUserControl()
        {
            //加载窗口菜单栏
            this.elementHostTitle = new ElementHost();
            this.elementHostTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewportTitleUserControl = new ViewportTitleUserControl();
            this.viewportTitleUserControl.ButtonClose.Click += new System.Windows.RoutedEventHandler(this.ButtonClose_Click);
            this.elementHostTitle.Child = this.viewportTitleUserControl;
            this.elementHostLoading = new ElementHost();
            this.elementHostLoading.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.elementHostLoading.Width = 100;
            this.elementHostLoading.Height = 100;
            // Dock None with a fixed 100 by 100 size lets Open and Reloading place the host by
            // Location, offset by half its size.
            this.elementHostLoading.Dock = System.Windows.Forms.DockStyle.None;
            this.frameAnimationUserControl = new FrameAnimationUserControl();
            // With AutoStart off the animation runs only when Open or Reloading calls Start.
            this.frameAnimationUserControl.AutoStart = false;
            this.frameAnimationUserControl.FrameResource = "pack://application:,,,/VideoClient;component/Images/FrameAnimationLoading/FrameAnimation.xml";
            this.frameAnimationUserControl.Width = 100.0;
            this.frameAnimationUserControl.Height = 100.0;
            this.elementHostLoading.Child = this.frameAnimationUserControl;
            //加载视频加载失败信息
            this.setErrorUserControl = new SetErrorUserControl();
            this.setErrorUserControl.DropAction += new Action<DropInfo>(setErrorUserControl_DropAction);
            this.setErrorUserControl.MouseLeftClick += new Action<object>(setErrorUserControl_MouseLeftClick);
            this.setErrorUserControl.OnRefresh += new Action<object, bool>(setErrorUserControl_OnRefresh);
            this.elementHostSetError = new ElementHost();
            this.elementHostSetError.Child = this.setErrorUserControl;

            //密码验证窗口
            this.passwordVerificationUserControl = new PasswordVerificationUserControl();
            this.passwordVerificationUserControl.PasswordOK +=new Action<ViewportUserControl,ViewModels.IPCameraViewModel>(passwordVerificationUserControl_PasswordOK);
            this.passwordVerificationUserControl.PasswordClose += new Action<ViewportUserControl, ViewModels.IPCameraViewModel>(passwordVerificationUserControl_PasswordClose);
            this.passwordVerificationUserControl.MouseLeftClick +=new Action<object>(passwordVerificationUserControl_MouseLeftClick);
            this.elementHostPasswordVerification = new ElementHost();
            this.elementHostPasswordVerification.Child = this.passwordVerificationUserControl;


        }

        #endregion

        #region Upstream Event Notify Functions...
        public event Action<object> MouseLeftClick;
        /// <summary>
        /// Each Notify method checks for subscribers first, because raising an event with no
        /// handlers would throw NullReferenceException.
        /// </summary>
        private void NotifyMouseLeftClick()
        {
            if (this.MouseLeftClick != null)
            {
                this.MouseLeftClick(this);
            }
        }

        public event Action<object> MouseLeftDoubleClick;
        private void NotifyMouseLeftDoubleClick()
        {
            if (this.MouseLeftDoubleClick != null)
            {
                this.MouseLeftDoubleClick(this);
            }
        }

        public event Action<object> ButtonCloseClick;

        public event Action<ViewportUserControl, ViewModels.IPCameraViewModel> ViewDropAction;
        private void NotifyDropAction(ViewModels.IPCameraViewModel ipCamera)
        {
            if (this.ViewDropAction != null)
            {
                this.ViewDropAction(this, ipCamera);
            }
        }

        public event Action<ViewportUserControl, Boolean> OnRefresh;

        private void NotifyOnRefresh(Boolean isSleep)
        {
            if (this.OnRefresh != null)
            {
                this.OnRefresh(this, isSleep);
            }
        }

        public event Action<ViewportUserControl, ViewModels.IPCameraViewModel> PasswordOK;

        /// <summary>
        /// Forwards the viewport handed over by the prompt, which is the one given to
        /// ShowPasswordVerification and need not be this instance.
        /// </summary>
        private void NotifyPasswordOK(ViewportUserControl selectedViewport, ViewModels.IPCameraViewModel selected)
        {
            if (this.PasswordOK != null)
            {
                this.PasswordOK(selectedViewport, selected);
            }
        }



        #endregion

        #region Public Functions...

        /// <summary>
        /// Plain storage with no checks and no repaint.
        /// </summary>
        public ViewportStatusEnum Status
        {
            get { return status; }
            set { status = value; }
        }
        public IViewportFiller Filler { get { return this.currentFiller; } }
        public ViewportDataSource DataSource { get { return this.dataSource; } set { this.dataSource = value; } }

        public bool IsSelected { get { return this.isSelected; } 
            set 
            { 
                this.isSelected = value;
                // Invalidate triggers OnPaintBackground, which redraws the border with the
                // highlight or normal pen.
                Invalidate();
            } 
        }

        public bool IsVisible { get => isVisible; set => isVisible = value; }
        public Size PlayerSize { get => playerSize; set => playerSize = value; }
        public object LockView { get; set; }
        public int ConnectionNumber { get; set; }
        public ConnectionPassword Password { get; set; }
        public string PinCode { get; set; }

        /// <summary>
        /// dataSource must be non-null. If its Type is neither Video nor Button, the factory throws
        /// after the title and loading animation are already shown.
        /// </summary>
        public int Open(ViewportDataSource dataSource)
        {
            this.dataSource = dataSource;

            this.viewportTitleUserControl.TextBlockVideoName.Text = this.dataSource.Name;
            this.PanelTitle.Controls.Add(this.elementHostTitle);
            this.PanelFiller.Controls.Add(this.elementHostLoading);
            // Centres the 100 by 100 host. With the Designer's 756 by 477 fill area the location
            // is (756/2-50, 477/2-50) = (328, 188), using integer division.
            this.elementHostLoading.Location = new System.Drawing.Point(this.PanelFiller.ClientRectangle.Width / 2 - 50, this.PanelFiller.ClientRectangle.Height / 2 - 50);
            this.frameAnimationUserControl.Start();
           this.frameAnimationUserControl.ListBoxFrameList.Background=frameAnimationBackColor;


            this.currentFiller = ViewportFillerFactory.Create(this.dataSource.Type);
            this.currentFiller.MouseLeftClick += new Action<object>(CurrentFiller_MouseLeftClick);
            this.currentFiller.MouseLeftDoubleClick += new Action<object>(CurrentFiller_MouseLeftDoubleClick);
            this.currentFiller.MouseMove += new Action<object>(CurrentFiller_MouseMove);
            this.currentFiller.ButtonCloseClick += new Action<object>(CurrentFiller_ButtonCloseClick);
            this.currentFiller.Loaded += new Action<object>(CurrentFiller_Loaded);
            this.currentFiller.DropAction += new Action<ViewModels.IPCameraViewModel>(currentFiller_DropAction);
           

            // The factory result is used as a WinForms Control; it is added after the error label
            // and loading host, which are already in PanelFiller.
            Control ctl = this.currentFiller as Control;
            ctl.Dock = DockStyle.Fill;
            ctl.SendToBack();
            this.PanelFiller.Controls.Add(ctl);

            this.status = ViewportStatusEnum.Opening;

            // The filler's return value is passed through unchanged, while Close always returns 0.
            return this.currentFiller.Open(this.dataSource);
        }

        /// <summary>
        /// Requires a prior Open, since currentFiller is used without a null check.
        /// </summary>
        public int Close()
        {
            this.LabelErrorMessage.Text = null;
            if(this.frameAnimationUserControl.Status==VideoClient.UserControls.FrameAnimationUserControl.AnimationStatusEnum.Started)
            { this.frameAnimationUserControl.Stop(); }
            this.PanelTitle.Controls.Clear();
            // Clearing both panels removes the title host, loading host, filler, error view and
            // password prompt in one step. The error label is then added back because Clear
            // removed it too.
            this.PanelFiller.Controls.Clear();

            this.PanelFiller.Controls.Add(this.LabelErrorMessage);
            // Removing with a new delegate works because delegates compare equal when they have
            // the same target and method.
            this.currentFiller.MouseLeftClick -= new Action<object>(CurrentFiller_MouseLeftClick);
            this.currentFiller.MouseLeftDoubleClick -= new Action<object>(CurrentFiller_MouseLeftDoubleClick);
            this.currentFiller.MouseMove -= new Action<object>(CurrentFiller_MouseMove);
            this.currentFiller.ButtonCloseClick -= new Action<object>(CurrentFiller_ButtonCloseClick);
            this.currentFiller.Loaded -= new Action<object>(CurrentFiller_Loaded);
            this.currentFiller.Close();
            this.currentFiller.Destroy();
            this.currentFiller = null;
            this.dataSource = null;

            // Password and PinCode are reset with the source, so the next Open starts without
            // stored credentials.
            this.Password = null;
            this.PinCode = null;
            this.status = ViewportStatusEnum.Closed;

            return 0;
        }

       
        public void SetErrorMessage(string errMsg,int errorCode, string deviceID = null)
        {
            // Clearing also removes the filler control and the error label without closing the
            // filler. currentFiller stays set, so a later Close still closes and destroys it.
            this.PanelFiller.Controls.Clear();
            this.elementHostSetError.Dock = DockStyle.Fill;
            this.elementHostSetError.SendToBack();
            this.PanelFiller.Controls.Add(this.elementHostSetError);          
            this.setErrorUserControl.SetErrorMsg(errMsg, errorCode, deviceID);         
        }
        /// <summary>
        /// Changes the title row, row 0. ClosePasswordVerification restores 30, the height set in
        /// the Designer.
        /// </summary>
        public void SetTitleHeight(int height)
        {
            this.tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
            this.tableLayoutPanel1.RowStyles[0].Height = height;
        }
        public void CloseSetErrorMessage()
        {
            // Removes only the error host; controls cleared by SetErrorMessage are not put back.
            this.PanelFiller.Controls.Remove(this.elementHostSetError);
        }


        public void ShowPasswordVerification(ViewportUserControl selectedViewport, ViewModels.IPCameraViewModel selected)
        {
            // Init runs before the host is shown. The prompt is added on top of the current
            // contents rather than replacing them.
            this.passwordVerificationUserControl.Init(selectedViewport, selected);          
            this.elementHostPasswordVerification.Dock = DockStyle.Fill;
            this.elementHostPasswordVerification.BringToFront();
            this.PanelFiller.Controls.Add(this.elementHostPasswordVerification);
        }


        public void ClosePasswordVerification()
        {
            // Resets Status and DataSource directly instead of calling Close, so currentFiller and
            // its handlers are left as they are.
            this.Status = ViewportStatusEnum.Closed;
            this.DataSource = null;
            this.SetTitleHeight(30);
            this.PanelFiller.Controls.Remove(this.elementHostPasswordVerification);
        }

        public int GetVideoHandle()
        {
            int videoHandle = 0;
            // Looks for a child whose runtime type exactly matches currentFiller. The result is 0
            // when none is found, for example after SetErrorMessage cleared the panel, and the
            // last match wins if there are several.
            foreach (Control control in PanelFiller.Controls)
            {
                if (control.GetType() == this.currentFiller.GetType())
                {
                    videoHandle = ((VideoFiller)control).VideoHandle;
                }
            }
            return videoHandle;
        }
        /// <summary>
        /// 窗口是否已经打开
        /// </summary>
        /// <returns></returns>
        public bool IsFocused()
        {
            // Reports selection state, not keyboard focus.
            return IsSelected;
        }
        /// <summary>
        /// 设置窗口的可见性
        /// </summary>
        /// <param name="value">true可见，false不可见</param>
        public void SetVisibility(bool value)
        {
            // The flag is stored even when no filler exists, but it reaches a filler only if one
            // is present at the time of the call.
            IsVisible = value;

            if (Filler != null)
            {
                Filler.SetVisibility(value);
            }
        }

        public void Reloading()
        {
            // Shows the centred loading animation again, with the same offset as Open, without
            // rebuilding the filler. It stays until the filler raises Loaded again.
            this.PanelFiller.Controls.Add(this.elementHostLoading);
            this.elementHostLoading.Location = new System.Drawing.Point(this.PanelFiller.ClientRectangle.Width / 2 - 50, this.PanelFiller.ClientRectangle.Height / 2 - 50);
            this.frameAnimationUserControl.Start();
        }
        /// <summary>
        /// 窗口切换显示信息
        /// </summary>
        public void SetLoadinShowMessage(string msg)
        {
            if (this.frameAnimationUserControl != null)
            {
                this.frameAnimationUserControl.SetShowMessage(msg);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            if (isSelected)
            {
                // Width-1 and Height-1 keep the right and bottom edges inside the control, because
                // DrawRectangle covers x through x+width. A 756 by 507 control gets a rectangle of
                // 755 by 506.
                Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                e.Graphics.DrawRectangle(HightlightBorderPen, rect);   
            }
            else
            {
                Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                e.Graphics.DrawRectangle(NormalBorderPen, rect);
            }
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            // Clicks on the control itself raise the same event as clicks coming from the filler
            // and the child views.
            this.NotifyMouseLeftClick();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            this.NotifyMouseLeftDoubleClick();
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        #endregion

        #region Private Functions...

        private void ButtonClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Shows an OK/Cancel box. Cancel stops here, and OK only raises ButtonCloseClick; the
            // owner must call Close.
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("是否确认关闭播放窗口？", "提示",System.Windows.Forms.MessageBoxButtons.OKCancel);
            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            if (this.ButtonCloseClick != null)
            {
                this.ButtonCloseClick(this);
            }
        }

        private void CurrentFiller_MouseLeftDoubleClick(object obj)
        {
            // Double clicks are dropped unless Status is Opened.
            if (this.status != ViewportStatusEnum.Opened)
            {
                return;
            }
            NotifyMouseLeftDoubleClick();
        }

        private void CurrentFiller_MouseLeftClick(object obj)
        {
            this.NotifyMouseLeftClick();
        }

        private void CurrentFiller_MouseMove(object obj)
        {
            
        }

        /// <summary>
        /// The filler's close button raises the same event as the title button, but without the
        /// confirmation box.
        /// </summary>
        private void CurrentFiller_ButtonCloseClick(object obj)
        {
			if (this.ButtonCloseClick != null)
			{
				this.ButtonCloseClick(this);
			}
        }

        private void CurrentFiller_Loaded(object obj)
        {
            // Invoke runs the removal on this control's UI thread and blocks the caller until it
            // finishes, so Loaded can be raised from any thread.
            this.Invoke(new Action(() =>
            {
                this.PanelFiller.Controls.Remove(this.elementHostLoading);
                this.frameAnimationUserControl.Stop();
            }));
        }

        private void frameAnimationUserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            NotifyMouseLeftDoubleClick();
        }

        private void PanelFiller_DoubleClick(object sender, EventArgs e)
        {
            NotifyMouseLeftDoubleClick();
        }

        private void frameAnimationUserControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            NotifyMouseLeftClick();
        }

        private void PanelFiller_Click(object sender, EventArgs e)
        {
            NotifyMouseLeftClick();
        }

        private void PanelFiller_DropAction(DropInfo dropInfo)
        {
            // Only IPCameraViewModel payloads are forwarded; any other dropped data is ignored.
            if (dropInfo.Data is ViewModels.IPCameraViewModel)
            {
                NotifyDropAction(dropInfo.Data as ViewModels.IPCameraViewModel);
            }
        }

        /// <summary>
        /// The filler already supplies a typed camera, so no type check is needed.
        /// </summary>
        private void currentFiller_DropAction(ViewModels.IPCameraViewModel ipCamera)
        {
            NotifyDropAction(ipCamera);
        }

        private void unSelectedCarameraUserControl1_DropAction(DropInfo dropInfo)
        {
            if (dropInfo.Data is ViewModels.IPCameraViewModel)
            {
                NotifyDropAction(dropInfo.Data as ViewModels.IPCameraViewModel);
            }
        }

        private void setErrorUserControl_DropAction(DropInfo dropInfo)
        {
            if (dropInfo.Data is ViewModels.IPCameraViewModel)
            {
                NotifyDropAction(dropInfo.Data as ViewModels.IPCameraViewModel);
            }
            
        }

        private void ViewportUserControl_Resize(object sender, EventArgs e)
        {
            // Only a VideoFiller needs resizing. The type test is false for a ButtonFiller and for
            // a null filler after Close.
            if (this.currentFiller is VideoFiller)
            {
                var videoFiller = this.currentFiller as VideoFiller;
                videoFiller.SetVideoPanelResize();
            }
        }

        private void setErrorUserControl_MouseLeftClick(object obj)
        {
            NotifyMouseLeftClick();
        }
        private void setErrorUserControl_OnRefresh(object obj, bool isSleep)
        {
            // The sleep flag from the error view is passed through unchanged.
            NotifyOnRefresh(isSleep);
        }



        private void passwordVerificationUserControl_PasswordClose(ViewportUserControl viewport,ViewModels.IPCameraViewModel ipCamera)
        {
            // Cancelling the prompt resets this viewport and raises no event. Only confirming it
            // notifies owners, through PasswordOK.
            ClosePasswordVerification();
        }

        private void passwordVerificationUserControl_PasswordOK(ViewportUserControl viewport, ViewModels.IPCameraViewModel ipCamera)
        {
            NotifyPasswordOK(viewport, ipCamera);
        }

        private void passwordVerificationUserControl_MouseLeftClick(object obj)
        {
            NotifyMouseLeftClick();
        }




        #endregion
    }

    public class ViewportFillerFactory
    {
        /// <summary>
        /// Returns a new filler for each call. Video and Button are the only mapped values, and any
        /// other value throws ArgumentOutOfRangeException naming "ds".
        /// </summary>
        public static IViewportFiller Create(DataSourceTypeEnum ds)
        {
            switch (ds)
            {
                case DataSourceTypeEnum.Video:
                    return new VideoFiller();
                case DataSourceTypeEnum.Button:
                    return new ButtonFiller();
                default:
                    throw new ArgumentOutOfRangeException("ds");
            }
        }
    }
}
