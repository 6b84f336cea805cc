/*
 * Holds a license's description, content and signature as strings, which XmlSerializer maps to the
 * Description, Content and Encryption elements under a License root.
 */
using System.Xml;
using System.Xml.Serialization;

using log4net;

namespace JalmeBex.Utility.Misc
{
    [XmlRootAttribute("License")]
    public class LicenseBase
    {
        [XmlElement("Description")]
        public string Description { get; set; }

        [XmlElement("Content")]
        public string LicenseContent { get; set; }

        [XmlElement("Encryption")]
        public string Signature { get; set; }
    }
}
