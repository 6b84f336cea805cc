/*
 * Describes the XML layout of a frame animation file for XmlSerializer. A FrameAnimation root
 * holds a FrameList of Frame elements, and each Frame carries ImageUri and StretchMode as
 * attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VideoClient.UserControls.FrameAnimation
{
    [XmlRoot("FrameAnimation")]
    public class FrameAnimationCfg
    {
        [XmlArray("FrameList")]
        [XmlArrayItem("Frame")]
        public List<FrameInfo> FrameList { get; set; }
    }

    public class FrameInfo
    {
        [XmlAttribute("ImageUri")]
        public string ImageUri { get; set; }
        [XmlAttribute("StretchMode")]
        public int StretchMode { get; set; }
    }
}
