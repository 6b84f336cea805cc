using log4net;
using System;
using System.Configuration;

namespace JalmeBex.Utility.Misc {
    /// <summary>
    /// Creates objects from a type name written in a config file, e.g. a menu's EntryClass. The
    /// name is looked up in the loaded assemblies, so it needs no assembly part.
    /// </summary>
    public class ConfigFactory<T> {
        public static U CreateInstance<U>(string typeName) where U : T {
            Type type = Type.GetType(typeName);
            if (type == null) {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                    type = assembly.GetType(typeName);
                    if (type != null) break;
                }
            }
            if (type == null) {
                logger.ErrorFormat("Cannot find type {0}", typeName);
                throw new ConfigurationErrorsException("No type " + typeName);
            }
            return (U)Activator.CreateInstance(type);
        }

        static ILog logger = LogManager.GetLogger(typeof(ConfigFactory<T>));
    }
}
