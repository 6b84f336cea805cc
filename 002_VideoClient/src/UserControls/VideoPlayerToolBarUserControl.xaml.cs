/*
 * Toolbar for single-camera playback that shows the camera name, a mute button and a return
 * button. Clicks only raise requests: SetAudioStatus carries the wanted audio state and the bound
 * camera. The button image and IsOpen change only when the owner calls OpenAudio or CloseAudio.
 * Init should run first, or the events carry a null camera.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using VideoClient.ViewModels;

namespace VideoClient.UserControls
{
    /// <summary>
    /// VideoPlayerToolBarUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayerToolBarUserControl : UserControl
    {
        public event Action<bool, IPCameraViewModel> SetAudioStatus;
        public event Action<object> CancelSinglePlay;

        /// <summary>
        /// The image name and ".png" are appended to this pack URI, as in
        /// ".../Images/Main/OpenAudio.png".
        /// </summary>
        private string imageUri = @"pack://application:,,,/VideoClient;component/Images/Main/";
        private IPCameraViewModel ipCamera;
        /// <summary>
        /// Mirrors the last OpenAudio or CloseAudio call rather than the last click, and starts
        /// false, so a click before either call requests audio on.
        /// </summary>
        private bool IsOpen;

        public VideoPlayerToolBarUserControl()
        {
            InitializeComponent();
        }

        private void NotifyCancelSinglePlay()
        {
            if (CancelSinglePlay != null)
            {
                CancelSinglePlay(this);
            }
        }
        private void SetThreeStateBasedButtonImage(string imageName, string toolTip)
        {
            string imageSource = imageUri + imageName + ".png";
            // BeginInvoke queues the work on the UI thread, so this can be called from any thread,
            // but the image changes only after the method returns.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The same image is used for the base, pressed and hover states, so the button
                // shows no visual change on hover or press.
                this.ButtonMute.BaseImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageSource));
                this.ButtonMute.ImageDown = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageSource));
                this.ButtonMute.ImageOver = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageSource));
                this.ButtonMute.ToolTip = toolTip;
            }));
        }

        private void NotifySetAudioStatus(bool isOpen)
        {
            if (SetAudioStatus != null)
            {
                SetAudioStatus(isOpen, ipCamera);
            }
        }

        /// <summary>
        /// VideoPlayerToolBarUserControl初始化
        /// </summary>
        /// <param name="ipCamera"></param>
        public void Init(IPCameraViewModel ipCamera)
        {
            this.TextBlockDeivceName.Text = ipCamera.Name;
            this.ipCamera = ipCamera;

            // Binding a camera immediately requests audio on; the owner confirms it by calling
            // OpenAudio.
            NotifySetAudioStatus(true);
        }

        public void OpenAudio()
        {
            this.IsOpen = true;
            SetThreeStateBasedButtonImage("OpenAudio", "静音");
        }

        public void CloseAudio()
        {
            this.IsOpen = false;
            SetThreeStateBasedButtonImage("CloseAudio", "打开");
        }

        #region UI Event
        private void ButtonMute_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsOpen)//打开->静音
            {
                NotifySetAudioStatus(false);
            }
            else
            {
                NotifySetAudioStatus(true);
            }
        }

        private void ButtonReturn_Click(object sender, RoutedEventArgs e)
        {
            // Audio off is requested before cancelling, so the camera's audio is stopped before
            // the owner leaves single play.
            NotifySetAudioStatus(false);
            NotifyCancelSinglePlay();
        }
        #endregion
    }
}
