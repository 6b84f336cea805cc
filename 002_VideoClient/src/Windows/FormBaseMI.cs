/*
 * Draws a custom title bar for a form. It fills the bar, draws minimize, maximize/restore and
 * close buttons from embedded images according to SysButton and each button's mouse state, writes
 * the caption, and outlines the form with a dark one-pixel border. The overridden rectangle
 * properties place the buttons along the right edge relative to Width, so they are recomputed on
 * each read and follow resizing. OnPaint reads those same properties, so changing a rectangle
 * moves its drawn button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VideoClient.FormBase;

namespace VideoClient.Windows
{
    public partial class FormBaseMI : VideoClient.FormBase.FormBase
    {
        /// <summary>
        /// The color and pen are static, so every instance of this form shares them; they are used
        /// for the border in OnPaintBackground.
        /// </summary>
        private static Color color = ColorTranslator.FromHtml("#2e3034");
        private static Pen BackgroundPen = new Pen(color, 1);
        public FormBaseMI()
        {
            this.InitializeComponent();
        }

        protected override Rectangle TextRect
        {
            get
            {
                // Same area as the base caption rectangle, moved down 2 pixels.
                return new Rectangle(base.TextRect.X, base.TextRect.Y + 2, base.TextRect.Width, base.TextRect.Height);
            }
        }
        protected override Rectangle IconRect
        {
            get
            {
                return new Rectangle(2, 2, 26, 26);
            }
        }
        /// <summary>
        /// Anchored to the right edge. With Width 1000 and a 23-wide CloseRect, X = 1000 - 23 - 36
        /// = 941, so the button spans 941 to 964 and leaves 6 pixels before Close at 970.
        /// </summary>
        protected override Rectangle MaxRect
        {
            get
            {
                return new Rectangle(this.Width - CloseRect.Width - 36, 3, 23, 23);
            }
        }
        /// <summary>
        /// Sits left of Max. With Width 1000, X = 1000 - 23 - 65 = 912, so it spans 912 to 935,
        /// again 6 pixels before Max at 941.
        /// </summary>
        protected override Rectangle MiniRect
        {
            get
            {
                return new Rectangle(this.Width - this.CloseRect.Width - 65, 3, 23, 23);
            }
        }

        /// <summary>
        /// Close_Mini returns MiniRect; Normal and every other value return CloseRect.
        /// </summary>
        protected override Rectangle SysBtnRect
        {
            get
            {
                if (_sysButton == SystemButtonEnum.Normal) return CloseRect;
                else if (_sysButton == SystemButtonEnum.Close_Mini) return MiniRect;
                else return CloseRect;
            }
        }

        protected override Rectangle CloseRect
        {
            get
            {
                return new Rectangle(this.Width - 30, 3, 23, 23);
            }
        }

        /// <summary>
        /// Builds the embedded image name from str and the state. For example, "Close" with Down
        /// gives Images.FormBaseMI.CloseButtonDown.png. Move and Up share the Hover image, and any
        /// other state draws nothing.
        /// </summary>
        private void DrawButton(Graphics g, MouseStateEnum mouseState, Rectangle rect, String str)
        {
            switch (mouseState)
            {
                case MouseStateEnum.Normal:
                    g.DrawImage(AssemblyHelper.GetImage(string.Format("Images.FormBaseMI.{0}ButtonNormal.png", str)), rect);
                    break;
                case MouseStateEnum.Move:
                case MouseStateEnum.Up:
                    g.DrawImage(AssemblyHelper.GetImage(string.Format("Images.FormBaseMI.{0}ButtonHover.png", str)), rect);
                    break;
                case MouseStateEnum.Down:
                    g.DrawImage(AssemblyHelper.GetImage(string.Format("Images.FormBaseMI.{0}ButtonDown.png", str)), rect);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 绘制标题栏
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            //绘制标题栏
            g.FillRectangle(base.TitleBackground, base.TitleBarRect);
            // Max and Restore share MaxRect and MaxState; which image is drawn depends only on
            // whether the window is maximized. Close shows no minimize or maximize button, and
            // Close_Max shows no minimize button.
            switch (SysButton)
            {
                case SystemButtonEnum.Normal:
                    DrawButton(g, MinState, MiniRect, "Mini");
                    DrawButton(g, CloseState, CloseRect, "Close");
                    if (WindowState == FormWindowState.Maximized)
                    {
                        DrawButton(g, MaxState, MaxRect, "Restore");
                    }
                    else
                    {
                        DrawButton(g, MaxState, MaxRect, "Max");
                    }
                    break;
                case SystemButtonEnum.Close:
                    DrawButton(g, CloseState, CloseRect, "Close");
                    break;
                case SystemButtonEnum.Close_Mini:
                    DrawButton(g, MinState, MiniRect, "Mini");
                    DrawButton(g, CloseState, CloseRect, "Close");
                    break;
                case SystemButtonEnum.Close_Max:
                    DrawButton(g, CloseState, CloseRect, "Close");
                    if (WindowState == FormWindowState.Maximized)
                    {
                        DrawButton(g, MaxState, MaxRect, "Restore");
                    }
                    else
                    {
                        DrawButton(g, MaxState, MaxRect, "Max");
                    }
                    break;
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(Text))
            {
                // The font is created and disposed on each paint.
                using (System.Drawing.Font font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular))
                {
                    TextRenderer.DrawText(g, this.Text, font, this.TextRect, TitleTextForeColor, TextFormatFlags.VerticalCenter);
                }
                _isTextRenderer = true;
            }

            // Called last, so the base painting and any Paint handlers run after the title bar
            // drawn above and land on top of it.
            base.OnPaint(e);
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // DrawRectangle with a 1-pixel pen covers Width + 1 by Height + 1 pixels, so one is
            // taken off to keep the right and bottom edges inside the form.
            e.Graphics.DrawRectangle(BackgroundPen, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }
    }
}
