/*
 * Sends UTF-8 bodies by HTTP POST and writes XML replies into an ASP.NET page response. PostData
 * returns the response text, while PostData2 sends XML and discards the reply. Both WriteResponse
 * overloads set UTF-8 text/xml, then write, flush and end the response.
 */
namespace JalmeBex.Utility.Misc
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Web;

    public class HttpRequestHelper
    {
        public static String PostData(String url, String data)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            Byte[] postData = Encoding.UTF8.GetBytes(data);
            // ContentLength counts encoded bytes, not characters: "é" is one char but two UTF-8
            // bytes. It must be set before GetRequestStream is called.
            request.ContentLength = postData.Length;
            request.ContentType = "application/x-www-form-urlencoded";
            Stream writer = request.GetRequestStream();
            writer.Write(postData, 0, postData.Length);
            writer.Close();
            // GetResponse throws WebException for error status codes, so no body is read in that
            // case.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            String retVal = sr.ReadToEnd();
            response.Close();
            sr.Close();
            return retVal;
        }

        public static void PostData2(String url, String data)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            Byte[] postData = Encoding.UTF8.GetBytes(data);
            request.ContentLength = postData.Length;
            request.ContentType = "text/xml";
            Stream writer = request.GetRequestStream();
            writer.Write(postData, 0, postData.Length);
            writer.Close();
            // Closing the response without reading it frees the connection.
            request.GetResponse().Close();
        }

        public static void WriteResponse<Item>(HttpResponse pageResponse, Item item)
        {
            pageResponse.ContentEncoding = System.Text.Encoding.UTF8;
            pageResponse.ContentType = "text/xml";
            pageResponse.Write(XmlHelper.ToXmlString<Item>(item));
            pageResponse.Flush();
            // End stops the rest of the page from running, so nothing can be written after this
            // call.
            pageResponse.End();
        }

        public static void WriteResponse(HttpResponse pageResponse, String content)
        {
            pageResponse.ContentEncoding = System.Text.Encoding.UTF8;
            pageResponse.ContentType = "text/xml";
            pageResponse.Write(content);
            pageResponse.Flush();
            pageResponse.End();
        }
    }
}
