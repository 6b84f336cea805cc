using Newtonsoft.Json;

namespace VideoClient.DataAccess.QuabeTix.DataModel
{
    /// <summary>
    /// Reply envelope from the device service; each property maps explicitly to its lowercase JSON
    /// key, and Result is read as T.
    /// </summary>
    public class TalvaVoResponse<T>
    {
        private string code;
        private string message;
        private string status;
        private T result;
        [JsonProperty(PropertyName = "status")]
        public string Status { get => status; set => status = value; }
        [JsonProperty(PropertyName = "code")]
        public string Code { get => code; set => code = value; }
        [JsonProperty(PropertyName = "message")]
        public string Message { get => message; set => message = value; }
        [JsonProperty(PropertyName = "result")]
        public T Result { get => result; set => result = value; }
    }
}
