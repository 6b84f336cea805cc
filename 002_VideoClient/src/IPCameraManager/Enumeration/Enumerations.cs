namespace VideoClient.IPCameraManager.Enumeration
{
    /// <summary>
    /// 媒体通道状态
    /// </summary>
    public enum IPCameraChannelStatusEnum
    {
        Closed,
        Opening,
        Opened,
        Closing,
        Error
    }

    /// <summary>
    /// 视频清晰度, sent to the camera as a byte
    /// </summary>
    public enum VideoQualityEnum
    {
        Smooth,
        HD
    }

    /// <summary>
    /// 云台控制类型
    /// </summary>
    public enum PTZTypeEnum
    {
        Pan,
        Zoom
    }

    /// <summary>
    /// 云台转动方向
    /// </summary>
    public enum PanDirectionEnum
    {
        Up,
        Down,
        Left,
        Right,
        LongUp,
        LongDown,
        LongLeft,
        LongRight
    }

    /// <summary>
    /// 设备端通话状态, cast from the camera's int
    /// </summary>
    public enum CallingStatusEnum
    {
        UnStart,
        Waiting,
        Calling
    }
}
