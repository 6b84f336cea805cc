/*
 * Describes one main menu entry, with its ID, name, icon and entry class all read from XML
 * attributes rather than child elements.
 */
using System.Xml.Serialization;

namespace VideoClient.Configs
{
    public class MenuItem
    {
        [XmlAttribute("ID")]
        public string ID { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Icon")]
        public string Icon { get; set; }

        [XmlAttribute("EntryClass")]
        public string EntryClass { get; set; }
    }
}
