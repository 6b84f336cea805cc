using Newtonsoft.Json;

namespace VideoClient.DataAccess.QuabeTix.DataModel
{
    /// <summary>
    /// Result of the service's "update" reply: the newest client version and where its package is.
    /// </summary>
    public class GetVersionInfo
    {
        /// <summary>
        /// 最新版本号, e.g. 1.2.10
        /// </summary>
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        /// <summary>
        /// 更新包下载地址
        /// </summary>
        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }
    }
}
