namespace VideoClient.DataAccess.QuabeTix.DataModel
{
    /// <summary>
    /// 设备密码请求结果, the "ret" of ConnectionPassword. Faild is 0, so a reply without "ret"
    /// counts as failed.
    /// </summary>
    public enum PasswordRequestStatus
    {
        /// <summary>
        /// 失败：设备不存在或PIN码错误
        /// </summary>
        Faild = 0,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1
    }
}
