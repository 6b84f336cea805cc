using System.Drawing;
using System.Windows.Forms;

namespace VideoClient.FormBase
{
    /// <summary>
    /// A borderless form with its own 30-pixel title bar and a 3-pixel frame (the Padding, so
    /// docked controls sit below the title bar). It tracks the mouse over the system buttons,
    /// minimises, maximises/restores or closes the form when one is clicked, and moves the form
    /// while the title bar is dragged. Derived forms draw the buttons from MinState, MaxState and
    /// CloseState.
    /// </summary>
    public class FormBase : Form
    {
        protected SystemButtonEnum _sysButton = SystemButtonEnum.Normal;

        /// <summary>
        /// Set by a derived form that has drawn the title text itself, so OnPaint does not draw it
        /// again.
        /// </summary>
        protected bool _isTextRenderer = false;

        private MouseStateEnum minState = MouseStateEnum.Normal;
        private MouseStateEnum maxState = MouseStateEnum.Normal;
        private MouseStateEnum closeState = MouseStateEnum.Normal;

        /// <summary>
        /// Where the title bar was pressed, in form coordinates; null while not dragging.
        /// </summary>
        private Point? dragStart = null;

        public FormBase()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            FormBorderStyle = FormBorderStyle.None;
            Padding = new Padding(3, 30, 3, 3);
            TitleBackground = new SolidBrush(Color.FromArgb(46, 48, 52));
            TitleTextForeColor = Color.White;
        }

        #region 属性

        public SystemButtonEnum SysButton
        {
            get { return _sysButton; }
            set { _sysButton = value; Invalidate(TitleBarRect); }
        }

        public MouseStateEnum MinState
        {
            get { return minState; }
            set { if (minState != value) { minState = value; Invalidate(MiniRect); } }
        }

        public MouseStateEnum MaxState
        {
            get { return maxState; }
            set { if (maxState != value) { maxState = value; Invalidate(MaxRect); } }
        }

        public MouseStateEnum CloseState
        {
            get { return closeState; }
            set { if (closeState != value) { closeState = value; Invalidate(CloseRect); } }
        }

        public Brush TitleBackground { get; set; }

        public Color TitleTextForeColor { get; set; }

        protected virtual Rectangle TitleBarRect
        {
            get { return new Rectangle(0, 0, Width, Padding.Top); }
        }

        protected virtual Rectangle IconRect
        {
            get { return new Rectangle(3, 3, 24, 24); }
        }

        protected virtual Rectangle CloseRect
        {
            get { return new Rectangle(Width - 30, 3, 23, 23); }
        }

        protected virtual Rectangle MaxRect
        {
            get { return new Rectangle(CloseRect.X - 26, 3, 23, 23); }
        }

        protected virtual Rectangle MiniRect
        {
            get { return new Rectangle(MaxRect.X - 26, 3, 23, 23); }
        }

        /// <summary>
        /// The leftmost system button; the title text ends left of it.
        /// </summary>
        protected virtual Rectangle SysBtnRect
        {
            get { return HasMini ? MiniRect : HasMax ? MaxRect : CloseRect; }
        }

        protected virtual Rectangle TextRect
        {
            get { return new Rectangle(IconRect.Right + 4, 0, SysBtnRect.X - IconRect.Right - 8, TitleBarRect.Height); }
        }

        private bool HasMini
        {
            get { return _sysButton == SystemButtonEnum.Normal || _sysButton == SystemButtonEnum.Close_Mini; }
        }

        private bool HasMax
        {
            get { return _sysButton == SystemButtonEnum.Normal || _sysButton == SystemButtonEnum.Close_Max; }
        }

        private bool IsButtonDown
        {
            get { return minState == MouseStateEnum.Down || maxState == MouseStateEnum.Down || closeState == MouseStateEnum.Down; }
        }

        #endregion

        #region 鼠标

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragStart.HasValue)
            {
                // Keeps the pressed point under the mouse.
                Location = new Point(Location.X + e.X - dragStart.Value.X, Location.Y + e.Y - dragStart.Value.Y);
            }
            else if (!IsButtonDown)
            {
                MinState = HasMini && MiniRect.Contains(e.Location) ? MouseStateEnum.Move : MouseStateEnum.Normal;
                MaxState = HasMax && MaxRect.Contains(e.Location) ? MouseStateEnum.Move : MouseStateEnum.Normal;
                CloseState = CloseRect.Contains(e.Location) ? MouseStateEnum.Move : MouseStateEnum.Normal;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            if (HasMini && MiniRect.Contains(e.Location)) MinState = MouseStateEnum.Down;
            else if (HasMax && MaxRect.Contains(e.Location)) MaxState = MouseStateEnum.Down;
            else if (CloseRect.Contains(e.Location)) CloseState = MouseStateEnum.Down;
            // A maximised form stays where it is.
            else if (TitleBarRect.Contains(e.Location) && WindowState == FormWindowState.Normal) dragStart = e.Location;
        }

        /// <summary>
        /// A system button acts when the mouse is released over the button it was pressed on.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Left) return;
            dragStart = null;
            if (minState == MouseStateEnum.Down)
            {
                MinState = MiniRect.Contains(e.Location) ? MouseStateEnum.Up : MouseStateEnum.Normal;
                if (minState == MouseStateEnum.Up) WindowState = FormWindowState.Minimized;
            }
            else if (maxState == MouseStateEnum.Down)
            {
                MaxState = MaxRect.Contains(e.Location) ? MouseStateEnum.Up : MouseStateEnum.Normal;
                if (maxState == MouseStateEnum.Up)
                {
                    WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
                }
            }
            else if (closeState == MouseStateEnum.Down)
            {
                CloseState = CloseRect.Contains(e.Location) ? MouseStateEnum.Up : MouseStateEnum.Normal;
                if (closeState == MouseStateEnum.Up) Close();
            }
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            if (IsButtonDown) return;
            MinState = MouseStateEnum.Normal;
            MaxState = MouseStateEnum.Normal;
            CloseState = MouseStateEnum.Normal;
        }

        #endregion

        /// <summary>
        /// Draws the icon, and the title text unless the derived form has drawn it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (ShowIcon && Icon != null)
            {
                e.Graphics.DrawIcon(Icon, IconRect);
            }
            if (!_isTextRenderer && !string.IsNullOrEmpty(Text))
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, TextRect, TitleTextForeColor, TextFormatFlags.VerticalCenter);
            }
            base.OnPaint(e);
        }
    }
}
