namespace JalmeBex.Utility.Misc.TcpFramework
{
    /// <summary>
    /// Position of a package header found by IDataResolver.HeaderScan.
    /// </summary>
    public class HeaderPos
    {
    }
}
