using System;
using VideoClient.ViewModels.Enumeration;

namespace VideoClient.ViewModels
{
    /// <summary>
    /// 网络摄像头
    /// </summary>
    public class IPCameraViewModel : TreeItemViewModel
    {
        private VideoStatusEnum videoStatus;
        private AudioStatusEnum audioStatus;
        private VoiceStatusEnum voiceStatus;
        private ChannelStatusEnum channelStatus;
        private PinCodeStatusEnum pinCodeStatus;
        private string cameraImage;

        public override bool HasChildren
        {
            get { return false; }
        }

        public override TreeItemTypeEnum ItemType
        {
            get { return TreeItemTypeEnum.IPCameraViewModel; }
        }

        /// <summary>
        /// 视频状态
        /// </summary>
        public VideoStatusEnum VideoStatus
        {
            get { return videoStatus; }
            set
            {
                videoStatus = value;
                NotifyPropertyChanged("VideoStatus");
            }
        }

        /// <summary>
        /// 音频状态
        /// </summary>
        public AudioStatusEnum AudioStatus
        {
            get { return audioStatus; }
            set
            {
                audioStatus = value;
                NotifyPropertyChanged("AudioStatus");
            }
        }

        /// <summary>
        /// 对讲状态
        /// </summary>
        public VoiceStatusEnum VoiceStatus
        {
            get { return voiceStatus; }
            set
            {
                voiceStatus = value;
                NotifyPropertyChanged("VoiceStatus");
            }
        }

        /// <summary>
        /// 媒体通道状态
        /// </summary>
        public ChannelStatusEnum ChannelStatus
        {
            get { return channelStatus; }
            set
            {
                channelStatus = value;
                NotifyPropertyChanged("ChannelStatus");
            }
        }

        /// <summary>
        /// PIN码状态
        /// </summary>
        public PinCodeStatusEnum PinCodeStatus
        {
            get { return pinCodeStatus; }
            set
            {
                pinCodeStatus = value;
                NotifyPropertyChanged("PinCodeStatus");
            }
        }

        /// <summary>
        /// 截图路径. Notifies on every set, so setting null and then the same path refreshes it.
        /// </summary>
        public string CameraImage
        {
            get { return cameraImage; }
            set
            {
                cameraImage = value;
                NotifyPropertyChanged("CameraImage");
            }
        }

        /// <summary>
        /// P2P UID
        /// </summary>
        public string cszUID { get; set; }

        /// <summary>
        /// 设备帐号
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 设备密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 播放器登录设备后的句柄
        /// </summary>
        public int PIMIhandle { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime LastUpdate { get; set; }
    }
}
