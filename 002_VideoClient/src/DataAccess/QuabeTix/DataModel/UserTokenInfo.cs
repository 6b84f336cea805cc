/*
 * Carries the access token that Json.NET reads from the JSON field "token".
 */
using Newtonsoft.Json;

namespace VideoClient.DataAccess.QuabeTix.DataModel
{
    public class UserTokenInfo
    {
        /// <summary>
        /// 访问令牌
        /// </summary>
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }
    }
}
