/*
 * Shows an error message over a camera snapshot, sized to the configured video aspect mode, with a
 * refresh button shown or hidden by error code. SetErrorMsg is the entry point: it sets the text,
 * picks the device's jpg or the default image, loads it (recording PlayerSize), fits GridRoot
 * inside the control, and then sets the button and border. Later resizes reuse the stored
 * PlayerSize to fit GridRoot again. Mouse clicks, drops and refresh clicks are passed to
 * subscribers through three events. The refresh event also reports whether the last stored error
 * code was CODE_DEVICE_SLEEP.
 */
namespace VideoClient.UserControls
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using log4net;
    using VideoClient.DragDrop;
    using VideoClient.ViewModels.Enumeration;
    using AppContext = VideoClient.AppContext;

    public partial class SetErrorUserControl : UserControl, IDropHandler
    {
        /// <summary>
        /// Static, so one logger is shared by every instance and logs under the name given here.
        /// </summary>
        private static ILog logger = LogManager.GetLogger("RealTimeVideoUserControl");
        private Size? ContainerSize;
        /// <summary>
        /// Last code passed to SetButtonRefreshVisible; NotifyButtonRefresh reads it to build the
        /// refresh flag.
        /// </summary>
        private int errorCode = 0;
        /// <summary>
        /// Pixel size of the last image loaded that wasn't the default image; null after a failed
        /// load, and while null no fitting happens.
        /// </summary>
        private Size? PlayerSize;
        private Action<DropInfo> dropActionHandler;
        private Action<object> mouseLeftClickHandler;
        private Action<object, bool> refreshHandler;

        /// <summary>
        /// Each accessor reads the delegate, builds a combined or reduced copy, and stores it only
        /// if the field still holds what was read. Otherwise it retries from the newer value, so
        /// handlers added or removed at the same time on other threads are not lost.
        /// </summary>
        public event Action<DropInfo> DropAction
        {
            add
            {
                Action<DropInfo> current = this.dropActionHandler;
                Action<DropInfo> previous;
                do
                {
                    previous = current;
                    Action<DropInfo> updated = (Action<DropInfo>)Delegate.Combine(previous, value);
                    // CompareExchange returns the value it found; if another thread changed the
                    // field meanwhile, that value differs from previous and the loop recomputes
                    // from it.
                    current = Interlocked.CompareExchange(ref this.dropActionHandler, updated, previous);
                }
                while (current != previous);
            }
            remove
            {
                Action<DropInfo> current = this.dropActionHandler;
                Action<DropInfo> previous;
                do
                {
                    previous = current;
                    Action<DropInfo> updated = (Action<DropInfo>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.dropActionHandler, updated, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Same compare-and-swap add/remove loop as DropAction, over mouseLeftClickHandler.
        /// </summary>
        public event Action<object> MouseLeftClick
        {
            add
            {
                Action<object> current = this.mouseLeftClickHandler;
                Action<object> previous;
                do
                {
                    previous = current;
                    Action<object> updated = (Action<object>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.mouseLeftClickHandler, updated, previous);
                }
                while (current != previous);
            }
            remove
            {
                Action<object> current = this.mouseLeftClickHandler;
                Action<object> previous;
                do
                {
                    previous = current;
                    Action<object> updated = (Action<object>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.mouseLeftClickHandler, updated, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Same compare-and-swap add/remove loop as DropAction, over refreshHandler.
        /// </summary>
        public event Action<object, bool> OnRefresh
        {
            add
            {
                Action<object, bool> current = this.refreshHandler;
                Action<object, bool> previous;
                do
                {
                    previous = current;
                    Action<object, bool> updated = (Action<object, bool>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.refreshHandler, updated, previous);
                }
                while (current != previous);
            }
            remove
            {
                Action<object, bool> current = this.refreshHandler;
                Action<object, bool> previous;
                do
                {
                    previous = current;
                    Action<object, bool> updated = (Action<object, bool>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.refreshHandler, updated, previous);
                }
                while (current != previous);
            }
        }

        public SetErrorUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chooses a size for GridRoot inside containerSize according to AppCfg.VideoScale, then
        /// centres it with equal margins. In Auto mode the image's own ratio is kept; the other
        /// modes force 4:3 or 16:9, and Full leaves GridRoot alone.
        /// </summary>
        private void CaculateFitSize(Size containerSize, Size playerSize)
        {
            Size size = containerSize;
            // The config value is cast straight to the enum; a value matching no case takes the
            // default branch, keeping the container size but still resizing and centring GridRoot.
            VideoScaleEnum videoScale = (VideoScaleEnum)AppContext.Context.AppCfg.VideoScale;
            switch (videoScale)
            {
                case VideoScaleEnum.Auto:
                    // A zero-sized image skips the ratio math and leaves size equal to the
                    // container, avoiding division by zero.
                    if (playerSize.Height > 0.0 && playerSize.Width > 0.0)
                    {
                        double containerRatio = containerSize.Width / ((float)containerSize.Height);
                        double playerRatio = playerSize.Width / ((float)playerSize.Height);
                        // Example: container 800x450 (ratio 1.78) and image 640x480 (1.33). The
                        // container is wider, so height fills at 450 and width becomes 640*450/480
                        // = 600; the int cast drops any fraction.
                        if (containerRatio > playerRatio)
                        {
                            size = new Size(
                                (int)((playerSize.Width * containerSize.Height) / playerSize.Height),
                                containerSize.Height);
                        }
                        else
                        {
                            // Container narrower than the image: width fills and height scales,
                            // e.g. container 400x400 with image 640x480 gives 400x300.
                            size = new Size(containerSize.Width,
                                (int)((containerSize.Width * playerSize.Height) / playerSize.Width));
                        }
                    }
                    break;

                case VideoScaleEnum.Full:
                    break;

                case VideoScaleEnum.Four_Three:
                    if (containerSize.Height > 0.0)
                    {
                        double containerRatio = containerSize.Width / ((float)containerSize.Height);
                        // Example: 800x450 has ratio 1.78 > 1.33, giving 600x450; a 400x400
                        // container instead gives 400x300.
                        if (containerRatio > ((double)4) / (3))
                        {
                            size = new Size((4 * containerSize.Height) / 3.0, containerSize.Height);
                        }
                        else
                        {
                            size = new Size(containerSize.Width, (containerSize.Width * 3.0) / 4.0);
                        }
                    }
                    break;

                case VideoScaleEnum.Sixteen_Nie:
                    if (containerSize.Height > 0.0)
                    {
                        double containerRatio = containerSize.Width / ((float)containerSize.Height);
                        // Example: 1000x450 has ratio 2.22 > 1.78, giving 800x450; 800x600 instead
                        // gives 800x450 by filling width.
                        if (containerRatio > ((double)16) / (9))
                        {
                            size = new Size((16 * containerSize.Height) / 9.0, containerSize.Height);
                        }
                        else
                        {
                            size = new Size(containerSize.Width, (containerSize.Width * 9.0) / 16.0);
                        }
                    }
                    break;

                default:
                    break;
            }
            // In Full mode GridRoot keeps whatever size and margin it already has.
            if (videoScale != VideoScaleEnum.Full)
            {
                this.GridRoot.Height = size.Height;
                this.GridRoot.Width = size.Width;
                // Margins use the control's Width/Height properties, not ActualWidth/ActualHeight.
                // Example: Width 800 and grid width 600 give (800-600)/2 = 100 on each side.
                int horizontalMargin = (int)(base.Width - this.GridRoot.Width) / 2;
                int verticalMargin = (int)(base.Height - this.GridRoot.Height) / 2;
                this.GridRoot.Margin = new Thickness(horizontalMargin, verticalMargin, horizontalMargin, verticalMargin);
            }
        }

        /// <summary>
        /// OnLoad reads the whole file during EndInit, so the file isn't held open afterwards;
        /// Freeze makes the bitmap immutable. Width/Height here are in device-independent units.
        /// Any exception clears PlayerSize, is logged, and returns null, so the background brush
        /// ends up with no image.
        /// </summary>
        private BitmapImage GetBitmapImage(string imagePath)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                // UriKind.Absolute throws on a relative path, which lands in the catch below.
                image.UriSource = new Uri(imagePath, UriKind.Absolute);
                image.EndInit();
                image.Freeze();
                // Loading the default image leaves PlayerSize unchanged, so fitting keeps using
                // the size from the last device image loaded.
                if (imagePath != AppContext.Context.CameraDefaultImage)
                {
                    this.PlayerSize = new Size(image.Width, image.Height);
                }
                return image;
            }
            catch (Exception exception)
            {
                this.PlayerSize = null;
                logger.ErrorFormat("设置错误提示异常，异常信息为：{0}", exception);
                return null;
            }
        }

        /// <summary>
        /// Fires for whatever mouse button raised MouseDown; the button isn't checked here, and the
        /// control itself is passed as the argument.
        /// </summary>
        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.mouseLeftClickHandler != null)
            {
                this.mouseLeftClickHandler(this);
            }
        }

        /// <summary>
        /// Accepts every drag as a move, whatever data it carries.
        /// </summary>
        public void OnDragOver(DropInfo dropInfo)
        {
            dropInfo.Effects = DragDropEffects.Move;
        }

        public void OnDrop(DropInfo dropInfo)
        {
            if (this.dropActionHandler != null)
            {
                this.dropActionHandler(dropInfo);
            }
        }

        /// <summary>
        /// Stores the code, then sets refresh visibility. All three branches set the same 300x100
        /// border, so only visibility differs. The listed connection, stream and sleep codes and
        /// any unlisted code show the button. Capability, channel, licence, invalid ID, offline,
        /// credential and app-exception codes collapse it.
        /// </summary>
        private void SetButtonRefreshVisible(int errorCode)
        {
            this.errorCode = errorCode;
            switch (errorCode)
            {
                case AppConstants.CODE_SUCCESS:
                case AppConstants.CODE_DEVICE_CONNECT_ERROR:
                case AppConstants.CODE_DEVICE_CONNECT_FAILURE:
                case AppConstants.CODE_STATUS:
                case AppConstants.CODE_OPEN_VIDEO_FAILED:
                case AppConstants.CODE_OPEN_AUDIO_FAILED:
                case AppConstants.CODE_OPEN_DEVICE_FAILURE:
                case AppConstants.CODE_ER_FAIL_CREATE_SOCKET:
                case AppConstants.CODE_ER_INVALID_SID:
                case AppConstants.CODE_ER_DEVICE_NOT_LISTENING:
                case AppConstants.CODE_ER_FAIL_CONNECT_SEARCH:
                case AppConstants.CODE_ER_DEVICE_EXCEED_MAX_SESSION:
                case AppConstants.CODE_ER_FAIL_SETUP_RELAY:
                case AppConstants.CODE_ER_IOTC_CHANNEL_IN_USED:
                case AppConstants.CODE_ER_TIMEOUT:
                case AppConstants.CODE_DEVICE_SLEEP_FAILD:
                case AppConstants.CODE_DEVICE_SLEEP:
                case AppConstants.CODE_STREAM_ENCODE_FAIL:
                case AppConstants.CODE_STREAM_RENDER_FAIL:
                case AppConstants.CODE_STREAM_DECODE_FAIL:
                case AppConstants.CODE_STREAM_PARSE_FAIL:
                    this.ButtonRefresh.Visibility = Visibility.Visible;
                    this.BorderMsg.Width = 300.0;
                    this.BorderMsg.Height = 100.0;
                    break;

                case AppConstants.CODE_DEVICE_CAPABILITY:
                case AppConstants.CODE_OPEN_CHANNEL_RESOURE:
                case AppConstants.CODE_ER_UNLICENSE:
                case AppConstants.CODE_DEVICE_ID_INVALID:
                case AppConstants.CODE_DEVICE_OFFLINE:
                case AppConstants.CODE_USER_OR_PAW_ERROR:
                case AppConstants.CODE_APP_EXCEPTION:
                    this.ButtonRefresh.Visibility = Visibility.Collapsed;
                    this.BorderMsg.Width = 300.0;
                    this.BorderMsg.Height = 100.0;
                    break;

                default:
                    this.ButtonRefresh.Visibility = Visibility.Visible;
                    this.BorderMsg.Width = 300.0;
                    this.BorderMsg.Height = 100.0;
                    break;
            }
        }

        /// <summary>
        /// The image must load before fitting because GetBitmapImage sets PlayerSize; visibility is
        /// set last and also records errorCode for later refresh clicks.
        /// </summary>
        public void SetErrorMsg(string msg, int errorCode, string deviceID)
        {
            this.TextBlockErrorMsg.Text = msg;
            // Example: deviceID "A1" looks for "A1.jpg" in CameraImagePath and falls back to
            // CameraDefaultImage when that file is absent.
            string imagePath = AppContext.Context.CameraImagePath + @"\" + deviceID + ".jpg";
            if (!File.Exists(imagePath))
            {
                imagePath = AppContext.Context.CameraDefaultImage;
            }
            this.ImageBrushBackground.ImageSource = this.GetBitmapImage(imagePath);
            // Null after a failed load, in which case GridRoot keeps its previous size.
            if (this.PlayerSize != null)
            {
                this.CaculateFitSize(new Size(this.ActualWidth, this.ActualHeight), (Size)this.PlayerSize);
            }
            this.SetButtonRefreshVisible(errorCode);
        }

        /// <summary>
        /// Fits GridRoot again to the new actual size using the last recorded image size.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.PlayerSize != null)
            {
                this.CaculateFitSize(new Size(this.ActualWidth, this.ActualHeight), (Size)this.PlayerSize);
            }
        }

        private void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.NotifyButtonRefresh();
        }

        /// <summary>
        /// The second argument is true only when the last code set was CODE_DEVICE_SLEEP, so
        /// subscribers can tell that case apart from other retries.
        /// </summary>
        private void NotifyButtonRefresh()
        {
            if (this.refreshHandler != null)
            {
                this.refreshHandler(this, this.errorCode == AppConstants.CODE_DEVICE_SLEEP);
            }
        }
    }
}
