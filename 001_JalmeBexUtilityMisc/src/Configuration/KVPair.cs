/*
 * Defines a configuration element with one required "key" attribute and one required "value"
 * attribute. Both are read and written as strings through the ConfigurationElement indexer, under
 * the same names as their ConfigurationProperty attributes.
 */
using System.Configuration;


namespace JalmeBex.Utility.Misc.Configuration
{
    public class KVPair : ConfigurationElement
    {
        [ConfigurationProperty("key", IsRequired = true)]
        public string Key
        {
            get
            {
                return (string)this["key"];
            }
            set
            {
                this["key"] = value;
            }
        }

        [ConfigurationProperty("value", IsRequired = true)]
        public string Value
        {
            get
            {
                return (string)this["value"];
            }
            set
            {
                this["value"] = value;
            }
        }
    }      
}
