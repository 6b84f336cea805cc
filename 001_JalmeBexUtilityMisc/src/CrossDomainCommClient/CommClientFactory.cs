/*
 * Turns client connection settings into a WCF client. The short CreateClient overload wraps an
 * address and channel type in a CommConnectionSetting with default values and passes it to the
 * full overload. The full overload builds the endpoint address and reader quotas, picks a
 * named-pipe or TCP binding by channel type, copies the four timeouts onto it and wraps binding
 * and address in a CommClient. An unsupported channel type yields null instead of a client.
 */
using System;
using System.ServiceModel;
using System.Xml;

namespace JalmeBex.Utility.Misc.CrossDomainCommClient
{
  /// <summary>
  /// Client-side copy of the service settings, with the same members and the same constructor
  /// defaults; Address must be set before CreateClient.
  /// </summary>
  public  class CommConnectionSetting
    {
        public CommConnectionSetting()
        {
            Security = SecurityMode.Transport;
            CloseTimeout = new TimeSpan(0, 10, 00);
            OpenTimeout = new TimeSpan(0, 5, 00);
            ReceiveTimeout = TimeSpan.MaxValue;
            SendTimeout = new TimeSpan(0, 10, 00);
            InactiveTimeout = TimeSpan.MaxValue;
            // This limit also becomes the reader quota's MaxStringContentLength in CreateClient.
            MaxReceivedMessageSize = 4192304;
            ReliableSessionEnabled = true;
            MaxBufferSize = 524288;
        }

        public WcfChannelType ChannelType { get; set; }
        public SecurityMode Security { get; set; }
        public TimeSpan CloseTimeout { get; set; }
        public TimeSpan OpenTimeout { get; set; }
        public TimeSpan ReceiveTimeout { get; set; }
        public TimeSpan SendTimeout { get; set; }
        public int MaxReceivedMessageSize { get; set; }
        public string Address { get; set; }
        public bool ReliableSessionEnabled { get; set; }
        public TimeSpan InactiveTimeout { get; set; }
        public int MaxBufferSize { get; set; }
    }

  public class CommClientFactory
    {
        /// <summary>
        /// Everything except address and channel type keeps the CommConnectionSetting defaults, and
        /// a null result from the other overload passes straight through.
        /// </summary>
        public static ICommClient CreateClient(WcfChannelType channelType, string serverAddress)
        {
            CommConnectionSetting setting = new CommConnectionSetting()
           {
               Address = serverAddress,
               ChannelType = channelType
           };
            return CreateClient(setting);

        }

        public static ICommClient CreateClient(CommConnectionSetting setting)
        {

            // EndpointAddress parses the string as a URI, so a null or malformed Address throws
            // here, before any binding is built.
            EndpointAddress endPointAddress = new EndpointAddress(setting.Address);

            // This to bypass the bug on setting the ReaderQuotas  doesn't persist the setting
            // in configuration file.
            XmlDictionaryReaderQuotas readerQuotas = new XmlDictionaryReaderQuotas();
            // A single string may be as long as the whole allowed message, 4192304 bytes by
            // default, while arrays are capped at 16384.
            readerQuotas.MaxStringContentLength = setting.MaxReceivedMessageSize;
            readerQuotas.MaxArrayLength = 16384;

            System.ServiceModel.Channels.Binding channelBinding;

            switch (setting.ChannelType)
            {
                case WcfChannelType.NamedPipe:

                    // The pipe binding uses no security whatever setting.Security holds, and it
                    // gets no reliable session or inactivity timeout.
                    channelBinding = new NetNamedPipeBinding()
                    {
                        MaxReceivedMessageSize = setting.MaxReceivedMessageSize,
                        Security =
                        {
                            Mode = NetNamedPipeSecurityMode.None
                        },
                        ReaderQuotas = readerQuotas
                    };
                    break;

                case WcfChannelType.Tcp:
                    // TCP is the only branch that uses setting.Security, ReliableSessionEnabled
                    // and InactiveTimeout.
                    channelBinding = new NetTcpBinding()
                    {
                        MaxReceivedMessageSize = setting.MaxReceivedMessageSize,
                        Security =
                        {
                            Mode = setting.Security
                        },
                        ReaderQuotas = readerQuotas,
                        ReliableSession = new OptionalReliableSession()
                        {
                            Enabled = setting.ReliableSessionEnabled,
                            InactivityTimeout = setting.InactiveTimeout
                        }
                    };

                     break;

                default:
                    // Callers must check for null, because no exception signals an unsupported
                    // channel type.
                    return null;
            }

            // Timeouts are set on the base Binding after the switch, so both channel types share
            // this one path.
            channelBinding.OpenTimeout = setting.OpenTimeout;
            channelBinding.CloseTimeout = setting.CloseTimeout;
            channelBinding.ReceiveTimeout = setting.ReceiveTimeout;
            channelBinding.SendTimeout = setting.SendTimeout;

            // Create the client
            return new CommClient(channelBinding, endPointAddress);
        }

    }
}
