namespace VideoClient.Win32API
{
    /// <summary>
    /// NativeMethods
    /// </summary>
    public partial class NativeMethods
    {
    }
}
