/*
 * Holds a TCP client's configuration settings. Server address and port are required, while
 * heartbeat interval, receive buffer size and message timeout fall back to defaults. Each property
 * reads and writes the element's value store under the key its attribute declares, so renaming
 * only one side breaks the lookup.
 */
using System;
using System.Configuration;

namespace JalmeBex.Utility.Misc.QuickTcpSvc {
    public class QuickTcpClientConfig : ConfigurationElement {
        public const int DefaultReceiveBufferSize = 8192;
        public const string DefaultCmdTimeout = "00:00:15";
        public const string DefaultHeartIntr = "00:01:00";
        /// <summary>
        /// The setters store the defaults, so an element built in code has them before any
        /// configuration is loaded: "00:00:15" parses to 15 seconds and "00:01:00" to one minute.
        /// </summary>
        public QuickTcpClientConfig()
        {
            HeartbeatIntr = TimeSpan.Parse(DefaultHeartIntr);
            ReceiveBufferSize = DefaultReceiveBufferSize;
            MsgTimeout = TimeSpan.Parse(DefaultCmdTimeout);
        }

        [ConfigurationPropertyAttribute("svcAddress", IsRequired = true)]
        public string ServerAddress {
            get { return (string)this["svcAddress"]; }
            set { this["svcAddress"] = value; }
        }

        [ConfigurationPropertyAttribute("port", IsRequired = true  )]
        public int Port
        {
            get { return (int)this["port"]; }
            set { this["port"] = value; }
        }

        [ConfigurationPropertyAttribute("heart", DefaultValue = DefaultHeartIntr)]
        public TimeSpan HeartbeatIntr {
            get { return (TimeSpan)this["heart"]; }
            set { this["heart"] = value; }
        }

        [ConfigurationPropertyAttribute("receiveBuffer", DefaultValue = DefaultReceiveBufferSize)]
        public int ReceiveBufferSize
        {
            get { return (int)this["receiveBuffer"]; }
            set { this["receiveBuffer"] = value; }
        }

        [ConfigurationPropertyAttribute("msgTimeout", DefaultValue = DefaultCmdTimeout)]
        public TimeSpan MsgTimeout
        {
            get { return (TimeSpan)this["msgTimeout"]; }
            set { this["msgTimeout"] = value; }
        }
    }
}
