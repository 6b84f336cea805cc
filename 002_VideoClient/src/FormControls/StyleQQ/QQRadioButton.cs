/*
 * A WinForms radio button that paints itself: the text sits to the right of a 17-pixel square that
 * holds one of four embedded images. The image is chosen by Checked and by the last mouse event.
 * The mouse handlers write MouseState, whose setter invalidates the control, so OnPaint runs again
 * with the new state. Each image is loaded through AssemblyHelper.GetImage on every paint and
 * disposed as soon as it is drawn.
 */
using System.Drawing;
using System.Windows.Forms;
using VideoClient.FormBase;
using System.Drawing.Drawing2D;
using System;


namespace FormControls.StyleQQ
{
    /// <summary>
    /// QQ Radio自定义控件
    /// </summary>
    [ToolboxBitmap(typeof(RadioButton))]
    [System.ComponentModel.DefaultEvent("CheckedChanged")]
    public class QQRadioButton : RadioButton
    {
        #region 资源定义

        /// <summary>
        /// The tick_ pair is drawn when Checked is true and the other pair when it is false. The
        /// highlight images are used for Move, Down and Up, and the normal images for Normal and
        /// Leave.
        /// </summary>
        private const string QQRadioButtonCheckedNormalResource = "Image.StyleQQ.RadioButton.tick_normal.png";
        private const string QQRadioButtonNormalResource = "Image.StyleQQ.RadioButton.normal.png";
        private const string QQRadioButtonCheckedHighlightResource = "Image.StyleQQ.RadioButton.tick_highlight.png";
        private const string QQRadioButtonHighlightResource = "Image.StyleQQ.RadioButton.highlight.png";

        #endregion

        #region 自定义属性

        /// <summary>
        /// 鼠标状态
        /// </summary>
        internal MouseStateEnum MouseState
        {
            get { return _mouseState; }
            set
            {
                // Invalidate must follow the store, otherwise the image would only change on some
                // later, unrelated repaint.
                _mouseState = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 显示文本
        /// </summary>
        [System.ComponentModel.DefaultValue("QQCheckBox")]
        public override string Text
        {
            // Both accessors just pass through to the base. The override carries the DefaultValue
            // attribute, which the designer compares against when deciding whether to serialize
            // Text.
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Starting at Normal means the first paint uses the normal image pair.
        /// </summary>
        private MouseStateEnum _mouseState = MouseStateEnum.Normal;

        #endregion

        #region 构造函数

        public QQRadioButton()
        {
            // UserPaint hands all drawing to OnPaint. AllPaintingInWmPaint together with
            // OptimizedDoubleBuffer keeps the frequent repaints caused by mouse state changes from
            // flickering.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // With Opaque cleared, the background is painted before OnPaint draws on top of it.
            SetStyle(ControlStyles.Opaque, false);

            // Applies the style bits just set to the existing window.
            UpdateStyles();
            BackColor = Color.Transparent;
        }
        #endregion //定义构造函数

        #region 自定义方法

        internal Rectangle TextRect
        {

            get
            {

                // Text starts at x = 17, just past the image square. For example, Width 100 and
                // Height 20 give (17, 0, 83, 20).
                return new Rectangle(17, 0, Width - 17, Height);
            }
        }

        internal Rectangle ImageRect
        {
            get
            {
                // The square is centered vertically using integer division. Height 24 gives y = 3,
                // with the odd pixel dropped. A Height below 17 gives a negative y, and the square
                // is clipped.
                return new Rectangle(0, (Height - 17) / 2, 17, 17);
            }
        }
        #endregion //定义方法

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // A disabled control always draws gray text, whatever ForeColor is set to.
            Color drawColor = Enabled ? ForeColor : Color.Gray;
            // The text is kept to one line and centered vertically in TextRect. Text longer than
            // the rectangle is cut at its right edge.
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

            // The text and the image never overlap, because TextRect and ImageRect meet at x = 17.
            TextRenderer.DrawText(g, Text, Font, TextRect, drawColor, flags);

            // Move, Down and Up all resolve to the highlight pair, and Normal and Leave to the
            // normal pair. A state value outside these five cases draws no image.
            switch (MouseState)
            {
                case MouseStateEnum.Move:
                    if (Checked)
                    {
                        // A fresh Image is fetched here and released by the using block, so no
                        // image is cached between paints.
                        using (Image im = AssemblyHelper.GetImage(QQRadioButtonCheckedHighlightResource))
                            g.DrawImage(im, ImageRect);
                    }
                    else
                    {
                        using (Image im = AssemblyHelper.GetImage(QQRadioButtonHighlightResource))
                            g.DrawImage(im, ImageRect);
                    }
                    break;

                case MouseStateEnum.Normal:
                    if (Checked)
                    {
                        using (Image im = AssemblyHelper.GetImage(QQRadioButtonCheckedNormalResource))
                            g.DrawImage(im, ImageRect);
                    }
                    else
                    {
                        using (Image im = AssemblyHelper.GetImage(QQRadioButtonNormalResource))
                            g.DrawImage(im, ImageRect);
                    }
                    break;

                case MouseStateEnum.Down:
                    if (Checked)
                    {
                        using (Image im = AssemblyHelper.GetImage(QQRadioButtonCheckedHighlightResource))
                            g.DrawImage(im, ImageRect);
                    }
                    else
                    {
                        using (Image im = AssemblyHelper.GetImage(QQRadioButtonHighlightResource))
                            g.DrawImage(im, ImageRect);
                    }
                    break;

                case MouseStateEnum.Up:
                    if (Checked)
                    {
                        using (Image im = AssemblyHelper.GetImage(QQRadioButtonCheckedHighlightResource))
                            g.DrawImage(im, ImageRect);
                    }
                    else
                    {
                        using (Image im = AssemblyHelper.GetImage(QQRadioButtonHighlightResource))
                            g.DrawImage(im, ImageRect);
                    }
                    break;

                case MouseStateEnum.Leave:
                    if (Checked)
                    {
                        using (Image im = AssemblyHelper.GetImage(QQRadioButtonCheckedNormalResource))
                            g.DrawImage(im, ImageRect);
                    }
                    else
                    {
                        using (Image im = AssemblyHelper.GetImage(QQRadioButtonNormalResource))
                            g.DrawImage(im, ImageRect);
                    }
                    break;
            }


        }

        #region // 设计时处理 与鼠标进入离开移动按键

        protected override void OnMouseEnter(System.EventArgs eventargs)
        {
            base.OnMouseEnter(eventargs);
            // Move is set once on entry, not on each movement, and stays until Leave, Down or Up
            // replaces it.
            MouseState = MouseStateEnum.Move;
        }

        protected override void OnMouseLeave(System.EventArgs eventargs)
        {
            base.OnMouseLeave(eventargs);
            MouseState = MouseStateEnum.Leave;
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            // Up keeps the highlight images, because it shares them with Move and Down.
            MouseState = MouseStateEnum.Up;
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);
            MouseState = MouseStateEnum.Down;
        }
        #endregion

        #region 释放资源与InitializeComponent()

        protected override void Dispose(bool disposing)
        {
            // components may be null, so it is checked before disposal; base.Dispose runs either
            // way.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion //释放资源与InitializeComponent()


    }

}
