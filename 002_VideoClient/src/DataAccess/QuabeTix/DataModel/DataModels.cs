/*
 * Plain data shapes that Newtonsoft.Json fills from service JSON: a device record, a
 * connection-password reply nested under a "result" key, and a URL holder. Each JsonProperty
 * attribute fixes the JSON key, so renaming a C# property leaves the wire name unchanged.
 */
using System;
using Newtonsoft.Json;

namespace VideoClient.DataAccess.QuabeTix.DataModel
{
    public class Device
    {
        [JsonProperty(PropertyName="did")]
        public String ID { get; set; }
        [JsonProperty(PropertyName="name")]
        public String Name { get; set; }
        [JsonProperty(PropertyName="p2p_id")]
        public String P2PID { get; set; }
        [JsonProperty(PropertyName="model")]
        public String Model { get; set; }
        [JsonProperty(PropertyName = "isSetPincode")]
        public int IsSetPincode { get; set; }  
    }

    public class ConnectionPassword
    {
        [JsonProperty(PropertyName="password")]
        public String Password { get; set; }
        [JsonProperty(PropertyName="p2p_id")]
        public String P2PID { get; set; }
        /// <summary>
        /// Ret deserializes into the PasswordRequestStatus enum, so only values that enum accepts
        /// will parse.
        /// </summary>
        [JsonProperty(PropertyName = "ret")]
        public PasswordRequestStatus Ret { get; set; }
    }

    public class PasswordInfo
    {
        [JsonProperty(PropertyName="result")]
        public ConnectionPassword Result { get; set; }
    }

    public class UrlInfo{
        [JsonProperty(PropertyName = "uri")]
        public String Url { get; set; }
    }
}
