/*
 * Holds the settings for one WCF endpoint: channel type, security mode, four timeouts, message and
 * buffer size limits, address and a reliable-session switch. The constructor fills every value
 * except Address and ChannelType, which stay null and the enum's default value until the caller
 * sets them.
 */
using System;
using System.ServiceModel;

namespace JalmeBex.Utility.Misc.CrossDomainComm
{
    public class CommServiceSettings
    {
        public CommServiceSettings()
        {
            Security = SecurityMode.Transport;
            // TimeSpan(0, 10, 00) reads as hours, minutes, seconds, so closing and sending get ten
            // minutes and opening gets five.
            CloseTimeout = new TimeSpan(0, 10, 00);
            OpenTimeout = new TimeSpan(0, 5, 00);
            // Receive and inactivity timeouts default to TimeSpan.MaxValue, the largest span the
            // type can hold.
            ReceiveTimeout = TimeSpan.MaxValue;
            SendTimeout = new TimeSpan(0, 10, 00);
            InactiveTimeout = TimeSpan.MaxValue;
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
}
