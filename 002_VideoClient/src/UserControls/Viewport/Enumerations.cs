namespace VideoClient.UserControls.Viewport
{
    /// <summary>
    /// 视频框数据源类型, each with its filler (ViewportFillerFactory).
    /// </summary>
    public enum DataSourceTypeEnum
    {
        Video,
        Button
    }

    /// <summary>
    /// 视频框状态
    /// </summary>
    public enum ViewportStatusEnum
    {
        Closed,
        Opening,
        Opened,
        OpenFail,
        PasswordVerification
    }
}
