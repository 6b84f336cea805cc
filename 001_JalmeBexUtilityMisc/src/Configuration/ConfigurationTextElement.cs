using System.Configuration;
using System.Xml;

namespace JalmeBex.Utility.Misc.Configuration
{
    public class ConfigurationTextElement<T> : ConfigurationElement
    {
        private T value;

        protected override void DeserializeElement(XmlReader reader, bool serializeCollectionKey)
        {
            // Generic T data type may not support implicit conversion from text
            // so we leave it to XmlReader to handle it's reading
            this.value = (T)reader.ReadElementContentAs(typeof(T), null);
        }

        public T Value
        {
            get { return this.value; }
        }
    }
}
