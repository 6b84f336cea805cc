namespace VideoClient.ViewModels.Enumeration
{
    /// <summary>
    /// TreeItem 类型
    /// </summary>
    public enum TreeItemTypeEnum
    {
        GroupViewModel,
        IPCameraRoot,
        IPCameraViewModel
    }

    /// <summary>
    /// 视频状态
    /// </summary>
    public enum VideoStatusEnum
    {
        Closed,
        Opened,
        OpenFail
    }

    /// <summary>
    /// 音频状态
    /// </summary>
    public enum AudioStatusEnum
    {
        Closed,
        Opened
    }

    /// <summary>
    /// 对讲状态
    /// </summary>
    public enum VoiceStatusEnum
    {
        Closed,
        Opened
    }

    /// <summary>
    /// 媒体通道状态
    /// </summary>
    public enum ChannelStatusEnum
    {
        Closed,
        Opened
    }

    /// <summary>
    /// 是否设置了PIN码
    /// </summary>
    public enum PinCodeStatusEnum
    {
        NotUse,
        Use
    }

    /// <summary>
    /// 视频比例, cast from the int AppConfig.VideoScale
    /// </summary>
    public enum VideoScaleEnum
    {
        Auto,
        Full,
        Four_Three,
        Sixteen_Nie
    }
}
