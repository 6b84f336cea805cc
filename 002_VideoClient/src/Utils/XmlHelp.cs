/*
 * Writes an object to a file as XML with XmlSerializer, and reads it back for a given type.
 */
using System;
using System.IO;

namespace VideoClient.Utils
{
    public class XmlHelp
    {
        public static void XmlSerialize(string filePath, object obj)
        {
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                System.Xml.Serialization.XmlSerializer xmlser = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                xmlser.Serialize(sw, obj);
                sw.Close();
            }
        }

        public static object XmlDeserialize(string filePath, Type type)
        {
            // A missing file returns null instead of throwing, so callers must check the result
            // before casting it to the requested type.
            if (!File.Exists(filePath)) {
                return null;
            }
            using (StreamReader sr = new StreamReader(filePath))
            {
                System.Xml.Serialization.XmlSerializer xmlser = new System.Xml.Serialization.XmlSerializer(type);
                object obj = xmlser.Deserialize(sr);
                sr.Close();
                return obj;
            }
        }
    }
}
