/*
 * Keeps a Unity container filled from the "unity" configuration section and resolves named
 * registrations of T from it. Initialize must run before CreateInstance, which otherwise logs and
 * throws.
 */
using log4net;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.Configuration;
using System.Configuration;

namespace JalmeBex.Utility.Misc {
    public class UnityFactory<T> {
        /// <summary>
        /// Static in a generic class, so each closed type such as UnityFactory&lt;A&gt; needs its
        /// own Initialize.
        /// </summary>
        static IUnityContainer unityContainer;

        public static void Initialize(string containerName) {
            unityContainer = GetUnityContainer(containerName);
        }

        public static T CreateInstance(string typeId) {
            if (unityContainer != null) {
                return unityContainer.Resolve<T>(typeId);
            }
            else {
                logger.Error("Cannot initialize unity container!");
                throw new ConfigurationErrorsException("No unity container, Factory is not initialized?");
            }
        }

        static ILog logger = LogManager.GetLogger(typeof(UnityFactory<T>));
        static IUnityContainer GetUnityContainer(string containerName) {
            // Only the first call builds the container, so a later different container name is
            // ignored. A missing section leaves it empty but non-null.
            if (unityContainer == null) {
                unityContainer = new UnityContainer();
                UnityConfigurationSection section = ConfigurationManager.GetSection("unity") as UnityConfigurationSection;
                if (section != null) {
                    section.Configure(unityContainer, containerName);
                    logger.Debug("load unity configuration success.");
                }
            }
            return unityContainer;
        }
    }
}
