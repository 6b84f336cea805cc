/*
 * XML-serializable command envelope holding an integer command code and a typed argument payload,
 * rooted at ControlCommand.
 */
namespace JalmeBex.Utility.Misc
{
    using System;
    using System.Xml.Serialization;

    [XmlRootAttribute("ControlCommand")]
    public class StructureCommand<ITEM> 
    {
        [XmlElementAttribute("Command")]
        public Int32 Command { get; set; }

        [XmlElementAttribute("Arguments")]
        public ITEM Arguments { get; set; }
    }
}
