using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace VideoClient.UserControls
{
    /// <summary>
    /// 三态按钮: shows BaseImage, ImageOver while the mouse is over it and ImageDown while it is
    /// pressed; an unset hover or pressed image falls back to BaseImage.
    /// </summary>
    public class ThreeStateBasedButton : ButtonBase
    {
        public static readonly DependencyProperty BaseImageProperty =
            DependencyProperty.Register("BaseImage", typeof(BitmapImage), typeof(ThreeStateBasedButton), new PropertyMetadata(null, ImageChanged));

        public static readonly DependencyProperty ImageOverProperty =
            DependencyProperty.Register("ImageOver", typeof(BitmapImage), typeof(ThreeStateBasedButton), new PropertyMetadata(null, ImageChanged));

        public static readonly DependencyProperty ImageDownProperty =
            DependencyProperty.Register("ImageDown", typeof(BitmapImage), typeof(ThreeStateBasedButton), new PropertyMetadata(null, ImageChanged));

        private readonly Image image = new Image();

        public ThreeStateBasedButton()
        {
            this.Content = image;
        }

        public BitmapImage BaseImage
        {
            get { return (BitmapImage)GetValue(BaseImageProperty); }
            set { SetValue(BaseImageProperty, value); }
        }

        public BitmapImage ImageOver
        {
            get { return (BitmapImage)GetValue(ImageOverProperty); }
            set { SetValue(ImageOverProperty, value); }
        }

        public BitmapImage ImageDown
        {
            get { return (BitmapImage)GetValue(ImageDownProperty); }
            set { SetValue(ImageDownProperty, value); }
        }

        private static void ImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ThreeStateBasedButton)d).ShowImage();
        }

        private void ShowImage()
        {
            image.Source = (IsPressed ? ImageDown : IsMouseOver ? ImageOver : null) ?? BaseImage;
        }

        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPressedChanged(e);
            ShowImage();
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            ShowImage();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            ShowImage();
        }
    }
}
