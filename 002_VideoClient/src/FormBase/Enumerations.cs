namespace VideoClient.FormBase
{
    /// <summary>
    /// 鼠标状态
    /// </summary>
    public enum MouseStateEnum
    {
        Normal,
        Move,
        Down,
        Up,
        Leave
    }

    /// <summary>
    /// 标题栏上显示的系统按钮
    /// </summary>
    public enum SystemButtonEnum
    {
        /// <summary>
        /// 最小化、最大化和关闭
        /// </summary>
        Normal,
        Close,
        Close_Mini,
        Close_Max
    }
}
