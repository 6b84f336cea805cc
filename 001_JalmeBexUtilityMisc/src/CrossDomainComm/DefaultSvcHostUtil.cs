namespace JalmeBex.Utility.Misc.CrossDomainComm
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.Xml;

    /// <summary>
    /// Default service channel descriptors.
    /// </summary>
    public class DefaultSvcHostUtil
    {
        /// <summary>
        /// Gets the default service host with default settings.
        /// </summary>
        /// <param name="host">The host implements service operation.</param>
        /// <param name="channelType">Type of the channel.</param>
        /// <param name="uri">The URI.</param>
        /// <returns>The default service host with default settings.</returns>
        public static ServiceHost GetDefaultServiceHost(ICommMgr host, WcfChannelType channelType, string uri)
        {
            return CreateServiceHost(GetServiceBinding(channelType), host, uri);
        }

        /// <summary>
        /// Gets the default service host with custom settings.
        /// </summary>
        /// <param name="host">The host implements service operation.</param>
        /// <param name="channelType">Type of the channel.</param>
        /// <param name="uri">The URI.</param>
        /// <param name="setting">The setting.</param>
        /// <returns>
        /// The default service host with custom settings.
        /// </returns>
        public static ServiceHost GetDefaultServiceHost(ICommMgr host, WcfChannelType channelType, string uri, CommServiceSettings setting)
        {
            return CreateServiceHost(GetServiceBinding(channelType, setting), host, uri);
        }

        /// <summary>
        /// Gets the name pipe URI.
        /// </summary>
        /// <param name="pipeName">Name of the pipe.</param>
        /// <returns>The name pipe URI.</returns>
        public static string GetNamePipeUri(string pipeName)
        {
            return string.Format("net.pipe://localhost/{0}/", pipeName);
        }

        /// <summary>
        /// Gets the TCP URI.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="serviceTag">The service tag.</param>
        /// <returns>The TCP URI</returns>
        public static string GetTcpUri(int port, string serviceTag)
        {
            return string.Format("net.tcp://localhost:{0}/{1}/", port, serviceTag);
        }

        #region Private methods

        private static Binding GetServiceBinding(WcfChannelType channelType)
        {
            return GetServiceBinding(channelType, new CommServiceSettings());
        }

        private static Binding GetServiceBinding(WcfChannelType channelType, CommServiceSettings setting)
        {
            Binding binding;
            XmlDictionaryReaderQuotas defaultReaderQuotas = new XmlDictionaryReaderQuotas();
            defaultReaderQuotas.MaxStringContentLength = setting.MaxReceivedMessageSize;
            defaultReaderQuotas.MaxArrayLength = 16384;

            switch (channelType)
            {
                case WcfChannelType.Tcp:
                    NetTcpBinding tcpBinding = new NetTcpBinding();
                    tcpBinding.MaxReceivedMessageSize = setting.MaxReceivedMessageSize;
                    tcpBinding.Security.Mode = setting.Security;
                    tcpBinding.ReaderQuotas = defaultReaderQuotas;
                    OptionalReliableSession s = new OptionalReliableSession();
                    s.Enabled = setting.ReliableSessionEnabled;
                    s.InactivityTimeout = setting.InactiveTimeout;
                    tcpBinding.ReliableSession = s;
                    binding = tcpBinding;

                    break;
                case WcfChannelType.NamedPipe:
                    binding = new NetNamedPipeBinding()
                    {
                        Security = { Mode = NetNamedPipeSecurityMode.None },
                        MaxReceivedMessageSize = setting.MaxReceivedMessageSize,
                        ReaderQuotas = defaultReaderQuotas,
                    };
                    break;
                default:
                    binding = new CustomBinding();
                    break;
            }

            binding.OpenTimeout = setting.OpenTimeout;
            binding.CloseTimeout = setting.CloseTimeout;
            binding.ReceiveTimeout = setting.ReceiveTimeout;
            binding.SendTimeout = setting.SendTimeout;

            return binding;
        }

        private static ServiceHost CreateServiceHost(Binding binding, ICommMgr host, string uri)
        {
            DefaultComm commInstance = new DefaultComm(host);
            Uri baseAddress = new Uri(uri);

            ServiceHost svc = new ServiceHost(commInstance, new Uri[] { baseAddress });

            ServiceMetadataBehavior smb = svc.Description.Behaviors.Find<ServiceMetadataBehavior>();

            // If not, add one
            if (smb == null)
            {
                smb = new ServiceMetadataBehavior();
                svc.Description.Behaviors.Add(smb);
            }

            ServiceThrottlingBehavior throttleBehavior = svc.Description.Behaviors.Find<ServiceThrottlingBehavior>();

            if (throttleBehavior == null)
            {
                throttleBehavior = new ServiceThrottlingBehavior();
                throttleBehavior.MaxConcurrentCalls = 512;
                throttleBehavior.MaxConcurrentSessions = 256;
                throttleBehavior.MaxConcurrentInstances = 256;
                svc.Description.Behaviors.Add(throttleBehavior);
            }

            svc.AddServiceEndpoint(typeof(IComm), binding, baseAddress);
            svc.AddServiceEndpoint(typeof(IMetadataExchange), binding, "MEX");

            return svc;
        }
        #endregion
    }
}
