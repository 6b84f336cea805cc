using System;
using System.IO;
using System.Net;
using System.Text;
using log4net;
using Newtonsoft.Json;

namespace VideoClient.Utils
{
    public class HttpHelper
    {
        private static ILog logger = LogManager.GetLogger("HttpHelper");

        /// <summary>
        /// GETs url, or POSTs body when one is given, and reads the JSON reply as T. The token, if
        /// any, goes in the "token" header; timeout (ms) applies when above 0. False when the
        /// request fails, the reply is not 2xx or does not parse.
        /// </summary>
        public static bool TryRequest<T>(string url, out T result, string token = null, int timeout = 0, byte[] body = null)
        {
            result = default(T);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (timeout > 0)
                {
                    request.Timeout = timeout;
                    request.ReadWriteTimeout = timeout;
                }
                if (token != null)
                {
                    request.Headers["token"] = token;
                }
                if (body != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/octet-stream";
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
                }
                return result != null;
            }
            catch (Exception ex)
            {
                logger.WarnFormat("请求失败, url = {0}, 异常信息为：{1}", url, ex.Message);
                return false;
            }
        }
    }
}
