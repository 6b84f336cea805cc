/*
 * Extends Button with six dependency properties holding a visual for each state: an image and a
 * brush for normal, hover and pressed. The class only stores these values and contains no logic
 * that switches between them. For them to appear, a style or control template has to read the
 * right one as the mouse hovers and presses. Each property is registered with no metadata, so an
 * unset one reads as null and nothing reacts when one changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VideoClient.CustomControls
{
    /// <summary>
    /// 3状态按钮，带背景图片
    /// </summary>
    public class ThreeStateImageButton : Button
    {
        /// <summary>
        /// 正常状态背景图片
        /// </summary>
        public static readonly DependencyProperty NormalImageProperty =
            DependencyProperty.Register("NormalImage", typeof(BitmapImage), typeof (ThreeStateImageButton), null);

        /// <summary>
        /// CLR wrapper over NormalImageProperty. The "as" cast makes the getter return null, rather
        /// than throw, when nothing is set.
        /// </summary>
        public BitmapImage NormalImage
        {
            get { return GetValue(NormalImageProperty) as BitmapImage; }
            // Going through SetValue lets bindings, styles and triggers supply the value, which a
            // plain field would not.
            set { SetValue(NormalImageProperty, value); }
        }

        /// <summary>
        /// 鼠标划过的背景图片
        /// </summary>
        public static readonly DependencyProperty HoverImageProperty =
            DependencyProperty.Register("HoverImage", typeof(BitmapImage), typeof(ThreeStateImageButton), null);

        /// <summary>
        /// Same pattern as NormalImage, for the image shown while the pointer is over the button.
        /// </summary>
        public BitmapImage HoverImage
        {
            get { return GetValue(HoverImageProperty) as BitmapImage; }
            set { SetValue(HoverImageProperty, value); }
        }

        /// <summary>
        /// 鼠标按住时的背景图片
        /// </summary>
        public static readonly DependencyProperty DownImageProperty =
            DependencyProperty.Register("DownImage",typeof(BitmapImage), typeof(ThreeStateImageButton),null);

        /// <summary>
        /// Same pattern, for the image shown while the button is pressed.
        /// </summary>
        public BitmapImage DownImage
        {
            get { return GetValue(DownImageProperty) as BitmapImage; }
            set { SetValue(DownImageProperty, value); }
        }

        //不使用图片背景，要使用通过Brush绘制的背景
        public static readonly DependencyProperty NormalBrushProperty =
            DependencyProperty.Register("NormalBrush", typeof (Brush), typeof (ThreeStateImageButton), null);

        /// <summary>
        /// Brush counterpart of NormalImage. Whether the image or the brush is used depends on what
        /// the template reads, not on this class.
        /// </summary>
        public Brush NormalBrush
        {
            get { return GetValue(NormalBrushProperty) as Brush; }
            set { SetValue(NormalBrushProperty, value); }
        }

        public static readonly DependencyProperty HoverBrushProperty =
            DependencyProperty.Register("HoverBrush", typeof (Brush), typeof (ThreeStateImageButton), null);

        public Brush HoverBrush
        {
            get { return GetValue(HoverBrushProperty) as Brush; }
            set { SetValue(HoverBrushProperty, value); }
        }

        public static readonly DependencyProperty DownBrushProperty =
            DependencyProperty.Register("DownBrush", typeof (Brush), typeof (ThreeStateImageButton), null);

        public Brush DownBrush
        {
            get { return GetValue(DownBrushProperty) as Brush; }
            set { SetValue(DownBrushProperty, value); }
        }
    }
}
