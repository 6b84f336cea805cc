/*
 * Extends WinForms MouseEventArgs with a settable Handled flag, which starts false. The internal
 * constructor copies the button, click count, position and wheel delta from an existing
 * MouseEventArgs.
 */
using System.Windows.Forms;

namespace VideoClient.Win32API
{
    public class MouseEventExtArgs : MouseEventArgs
    {
        private bool _handled;

        public MouseEventExtArgs(MouseButtons buttons, int clicks, int x, int y, int delta)
            : base(buttons, clicks, x, y, delta)
        {
        }

        internal MouseEventExtArgs(MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
        }

        public bool Handled
        {
            get
            {
                return _handled;
            }
            set
            {
                _handled = value;
            }
        }
    }
}
