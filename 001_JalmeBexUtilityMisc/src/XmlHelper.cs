using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace JalmeBex.Utility.Misc
{
    /// <summary>
    /// XML (de)serialization of objects through XmlSerializer.
    /// </summary>
    public class XmlHelper
    {
        public static T Parse<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public static string ToXmlString<T>(T item)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    serializer.Serialize(writer, item);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
