/*
 * Maps an XML element named AppConfig onto these settings, each read by XmlSerializer from an
 * attribute of the same name. An attribute missing from the XML leaves its property at the
 * default, so a string stays null and an int stays 0.
 */
using System.Xml.Serialization;

namespace VideoClient.Configs
{
    [XmlRoot("AppConfig")]
    public class AppConfig
    {
        [XmlAttribute("MainFormTitle")] public string MainFormTitle { get; set; }

        [XmlAttribute("VideoBufferSize")] public int VideoBufferSize { get; set; }

        [XmlAttribute("AudioBufferSize")] public int AudioBufferSize { get; set; }

        [XmlAttribute("ReceiveBufferSize")] public int ReceiveBufferSize { get; set; }

        [XmlAttribute("ReceiveTimeout")] public int ReceiveTimeout { get; set; }

        [XmlAttribute("ConnectTimeout")] public int ConnectTimeout { get; set; }

        [XmlAttribute("KeepAliveInterval")] public int KeepAliveInterval { get; set; }

        [XmlAttribute("VideoScale")] public int VideoScale { get; set; }
    }
}
