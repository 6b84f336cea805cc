/*
 * Describes the XML reply format, rooted at a response element with a numeric code: built as text
 * from a pattern, read with free-form content, or read with content typed as T.
 */
using System.Xml;
using System.Xml.Serialization;

namespace JalmeBex.Utility.Misc.QuickTcpSvc
{
    [XmlRoot("response")]
    public class CommandResponse
    {
        /// <summary>
        /// GetResponseXml(-1) yields &lt;response&gt;&lt;code&gt;-1&lt;/code&gt;&lt;/response&gt;,
        /// with no content element.
        /// </summary>
        public const string RESPONSE_PATTERN="<response><code>{0}</code></response>";

        public static string GetResponseXml(int responseCode)
        {
            return string.Format(RESPONSE_PATTERN, responseCode);
        }

        public const int ResponseSuccess = 0;

        public const int ResponseNoCmdMgr = -1;

        [XmlElement("code")]
        public int ResponseCode { get; set; }

        [XmlAnyElement("content")]
        public XmlNode ResponseContent { get; set; }
    }

    [XmlRoot("response")]
    public class StructureCommandResponse<T> 
    {        
        [XmlElement("code")]
        public int ResponseCode { get; set; }

        [XmlElement("content")]
        public T ResponseContent { get; set; }
    }
}
