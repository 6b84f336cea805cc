/*
 * Holds one status string read from or written to JSON by Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace VideoClient.DataAccess.QuabeTix.DataModel
{
    /// <summary>
    /// 移动审理系统的运行状态
    /// </summary>
    public class StatusInfo
    {
        /// <summary>
        /// Json.NET maps this to the JSON key "sysstatus", not "Status".
        /// </summary>
        [JsonProperty(PropertyName = "sysstatus")]
        public string Status { set; get; }
    }
}
