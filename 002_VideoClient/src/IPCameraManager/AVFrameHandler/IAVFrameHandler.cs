using System;

namespace VideoClient.IPCameraManager.AVFrameHandler
{
    /// <summary>
    /// 帧处理器状态
    /// </summary>
    public enum HandlerStatusEnum
    {
        Closed,
        Opened
    }

    /// <summary>
    /// 音视频帧处理器: the channel hands it each frame it receives while its Status is Opened.
    /// </summary>
    public interface IAVFrameHandler
    {
        HandlerStatusEnum Status { get; }

        int Initialize();

        int Release();

        int HandleVideoFrame(IntPtr mediaData, int dataLength, IntPtr frameInfo);

        int HandleAudioFrame(IntPtr audioData, int dataLength, IntPtr frameInfo);
    }
}
