using System;
using VideoClient.IPCameraManager.CommandParameters;
using VideoClient.IPCameraManager.Enumeration;

namespace VideoClient.IPCameraManager.IPCameraChannel
{
    /// <summary>
    /// IP Camera类型
    /// </summary>
    public enum IPCameraChannelTypeEnum
    {
        Tutk
    }

    /// <summary>
    /// 媒体类型
    /// </summary>
    public enum MediaTypeEnum
    {
        Video,
        Audio
    }

    /// <summary>
    /// IP Camera媒体通道接口
    /// </summary>
    public interface IIPCameraChannel
    {
        IPCameraChannelStatusEnum Status { get; }

        event Action<object, IPCameraChannelStatusEnum> StatusChanged;

        event Action<object, DataReceivedEventArgs> DataReceived;

        int Initialize(IPCameraChannelConfig channelCfg);

        int Open(CommandParameter parameter);

        int Close();

        int Release();

        int OpenVideo(CommandParameter parameter);

        int CloseVideo();

        int OpenAudio(CommandParameter parameter);

        int CloseAudio();

        int StartRecord(CommandParameter parameter);

        int StopRecord();

        int SwitchVideoQuality(VideoQualityEnum quality);

        int PTZControl(CommandParameter parameter);

        int StartVoiceCall();

        int StopVoiceCall();
    }
}
