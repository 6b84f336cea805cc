/*
 * Maps a ProductIntroduction XML document onto plain properties for XmlSerializer, reading the
 * product description from a root attribute and the entries from a wrapped list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VideoClient.Configs
{
    [XmlRoot("ProductIntroduction")]
    public class ProductIntroduction
    {
        private List<Introduction> _Introductions;
        private string _ProductDescription;

        /// <summary>
        /// In the XML, entries sit inside an Introductions element, each child named Introduction.
        /// </summary>
        [XmlArrayItem("Introduction")]
        [XmlArray("Introductions")]
        public List<Introduction> Introductions
        {
            get { return _Introductions; }
            set { _Introductions = value; }
        }

        [XmlAttribute("ProductDescription")]
        public string ProductDescription
        {
            get { return _ProductDescription; }
            set { _ProductDescription = value; }
        }
    }
}
