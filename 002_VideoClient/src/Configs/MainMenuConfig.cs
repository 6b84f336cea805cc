/*
 * XML-serializable root holding the main menu's item list, read from a MenuItems element
 * containing MenuItem children.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VideoClient.Configs
{
    [XmlRoot("MainMenuConfig")]
    public class MainMenuConfig
    {
        [XmlArray("MenuItems")]
        [XmlArrayItem("MenuItem")]
        public List<MenuItem> MenuItems { get; set; }

        public MainMenuConfig()
        {
        }
    }
}
