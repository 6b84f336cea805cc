/*
 * Configuration section for a TCP service that holds port, client limit, receive buffer size,
 * concurrency level, event queue size and client timeout. Each property reads and writes the
 * section's property bag under its attribute name. Defaults are given twice, in the attributes and
 * in the constructor, and both sets hold the same values. Port is the only setting without a
 * default.
 */
using System;
using System.Configuration;

namespace JalmeBex.Utility.Misc.QuickTcpSvc
{
    public class QuickTcpSvcConfig : ConfigurationSection
    {
        private const int DefaultMaxClient = 256;
        private const int DefaultReceiveBufferSize = 8192;
        private const int DefaultConcurrentLevel = 64;
        private const int DefaultEventQueueSize = 256;

        /// <summary>
        /// Kept as a string because attribute arguments must be constants; it parses to 2 minutes
        /// 30 seconds.
        /// </summary>
        private const string DefaultClientTimeout = "00:02:30";

        /// <summary>
        /// Writing the defaults through the setters gives every property except Port a value even
        /// before any configuration is read.
        /// </summary>
        public QuickTcpSvcConfig()
        {
            MaxClient = DefaultMaxClient;
            ReceiveBufferSize = DefaultReceiveBufferSize;
            ConcurrentLevel = DefaultConcurrentLevel;
            EventQueueSize = DefaultEventQueueSize;
            ClientTimeout = TimeSpan.Parse(DefaultClientTimeout);
        }

        /// <summary>
        /// IsRequired makes the configuration system reject a section that has no port attribute.
        /// </summary>
        [ConfigurationProperty("port", IsRequired=true)]
        public int Port 
        { 
            get { return (int) this["port"]; }
            set { this["port"] = value; }
        }

        [ConfigurationProperty("maxClient", DefaultValue = DefaultMaxClient)]
        public int MaxClient
        {
            get { return (int)this["maxClient"]; }
            set { this["maxClient"] = value; }
        }

        [ConfigurationProperty("receiveBuffer", DefaultValue = DefaultReceiveBufferSize)]
        public int ReceiveBufferSize
        {
            get { return (int)this["receiveBuffer"]; }
            set { this["receiveBuffer"] = value; }
        }

        [ConfigurationProperty("concurrentLevel", DefaultValue = DefaultConcurrentLevel)]
        public int ConcurrentLevel
        {
            get { return (int)this["concurrentLevel"]; }
            set { this["concurrentLevel"] = value; }
        }


        [ConfigurationProperty("eventQueueSize", DefaultValue = DefaultEventQueueSize)]
        public int EventQueueSize
        {
            get { return (int)this["eventQueueSize"]; }
            set { this["eventQueueSize"] = value; }
        }

        /// <summary>
        /// The configuration system converts the string default to a TimeSpan, which is why the
        /// getter's cast holds.
        /// </summary>
        [ConfigurationProperty("clientTimeout", DefaultValue=DefaultClientTimeout)]
        public TimeSpan ClientTimeout
        {
            get { return (TimeSpan) this["clientTimeout"]; }
            set { this["clientTimeout"] = value; }
        }

    }
}
