/*
 * Lists database provider kinds numbered 1 to 7, with ConfigDefined set well apart from that
 * range.
 */
namespace JalmeBex.Utility.DataAccess
{
    public enum ProviderType
    {
        SqlServer = 0x01,
        OleDb = 0x02,
        Oracle = 0x03,
        ODBC = 0x04,

        MySql = 0x05,
        SqlServerCompact = 0x06,
        Sqlite = 0x07,

        ConfigDefined = 0x2800
    }
}
