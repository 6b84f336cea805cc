namespace VideoClient.UserControls
{
    /// <summary>
    /// 视频框布局模式: 1, 2, 4, 6 or 9 viewports; Seting.data stores it as an int.
    /// </summary>
    public enum LayoutModeEnum
    {
        Single,
        Double,
        Quad,
        Six,
        Nine
    }
}
