namespace VideoClient.DataAccess.QuabeTix
{
    /// <summary>
    /// Being const, these values are compiled into every caller that uses them.
    /// </summary>
    public class ResponseStatus
    {
        /// <summary>
        /// 成功
        /// </summary>
        public const string SUCCESS = "succeeded";

        /// <summary>
        /// 失败
        /// </summary>
        public const string FAILED = "failed";
    }
}
