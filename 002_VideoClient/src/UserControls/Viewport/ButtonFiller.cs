using System;
using System.Windows.Forms;
using VideoClient.ViewModels;

namespace VideoClient.UserControls.Viewport
{
    /// <summary>
    /// The filler of a ButtonDataSource: a plain control with nothing to load, so it is loaded
    /// as soon as it opens.
    /// </summary>
    public class ButtonFiller : Control, IViewportFiller
    {
        public event Action<object> MouseLeftClick;
        public event Action<object> MouseLeftDoubleClick;
        public new event Action<object> MouseMove;
        public event Action<object> ButtonCloseClick;
        public event Action<object> Loaded;
        public event Action<IPCameraViewModel> DropAction;

        public int Open(ViewportDataSource dataSource)
        {
            if (this.Loaded != null) this.Loaded(this);
            return 0;
        }

        public int Close()
        {
            return 0;
        }

        public int Destroy()
        {
            return 0;
        }

        public void SetVisibility(bool value)
        {
            this.Visible = value;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (this.MouseLeftClick != null) this.MouseLeftClick(this);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (this.MouseLeftDoubleClick != null) this.MouseLeftDoubleClick(this);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.MouseMove != null) this.MouseMove(this);
        }
    }
}
