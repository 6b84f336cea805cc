namespace JalmeBex.Utility.DataAccess
{
    public class DBManager : DBManagerBase
    {
    }
}
