/*
 * Holds one introduction entry that XmlSerializer fills from the XML attributes Title, ImageUri,
 * Href and Content, one string property per attribute, each kept in its own backing field.
 */
using System.Xml.Serialization;

namespace VideoClient.Configs
{
    public class Introduction
    {
        /// <summary>
        /// Each backing field starts as null, so an attribute missing from the XML leaves its
        /// property null rather than an empty string.
        /// </summary>
        string _title = null;
        /// <summary>
        /// 标题
        /// </summary>
        [XmlAttribute("Title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        string _imageUri = null;
        /// <summary>
        /// 图片路径
        /// </summary>
        [XmlAttribute("ImageUri")]
        public string ImageUri
        {
            get { return _imageUri; }
            set { _imageUri = value; }
        }

        string _href = null;
        /// <summary>
        /// 跳转路径
        /// </summary>
        [XmlAttribute("Href")]
        public string Href
        {
            get { return _href; }
            set { _href = value; }
        }

        string _content = null;
        /// <summary>
        /// 内容
        /// </summary>
        [XmlAttribute("Content")]
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }
    }
}
