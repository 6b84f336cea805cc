using System;
using System.Configuration;
using JalmeBex.Utility.Misc.Configuration;
using JalmeBex.Utility.Misc.QuickTcpSvc;
using JalmeBex.Utility.Misc.Schedule;
using Microsoft.Practices.Unity;
using Xunit;

namespace JalmeBex.Utility.Misc.Tests
{
    /// <summary>
    /// A caller's section holding the library's configuration elements (App.config "elements").
    /// </summary>
    public class ElementsSection : ConfigurationSection
    {
        [ConfigurationProperty("pair")]
        public KVPair Pair { get { return (KVPair)this["pair"]; } }

        [ConfigurationProperty("client")]
        public QuickTcpClientConfig Client { get { return (QuickTcpClientConfig)this["client"]; } }

        [ConfigurationProperty("timeout")]
        public ConfigurationTextElement<int> Timeout { get { return (ConfigurationTextElement<int>)this["timeout"]; } }
    }

    public class ConfigTests
    {
        [Fact]
        public void UnityFactoryCreatesTheTypesNamedInTheUnitySection()
        {
            UnityFactory<ScheduleSetting>.Initialize("schedules");
            Assert.IsType<DailyScheduleSetting>(UnityFactory<ScheduleSetting>.CreateInstance("daily"));
            Assert.IsType<RunOnceSetting>(UnityFactory<ScheduleSetting>.CreateInstance("once"));
            Assert.Throws<ResolutionFailedException>(() => UnityFactory<ScheduleSetting>.CreateInstance("weekly"));
        }

        [Fact]
        public void UnityFactoryRefusesToCreateBeforeInitialize()
        {
            Assert.Throws<ConfigurationErrorsException>(() => UnityFactory<IDisposable>.CreateInstance("any"));
        }

        [Fact]
        public void QuickTcpSectionsReadTheirValuesAndDefaults()
        {
            var svc = (QuickTcpSvcConfig)ConfigurationManager.GetSection("quickTcpSvc");
            Assert.Equal(9100, svc.Port);
            Assert.Equal(2, svc.MaxClient);
            Assert.Equal(TimeSpan.FromSeconds(30), svc.ClientTimeout);

            var defaults = (QuickTcpSvcConfig)ConfigurationManager.GetSection("quickTcpSvcDefaults");
            Assert.Equal(256, defaults.MaxClient);
            Assert.Equal(8192, defaults.ReceiveBufferSize);
            Assert.Equal(TimeSpan.Parse("00:02:30"), defaults.ClientTimeout);

            var elements = (ElementsSection)ConfigurationManager.GetSection("elements");
            Assert.Equal("NGXService", elements.Pair.Key);
            Assert.Equal("127.0.0.1", elements.Pair.Value);
            Assert.Equal(9100, elements.Client.Port);
            Assert.Equal(TimeSpan.FromSeconds(3), elements.Client.MsgTimeout);
            Assert.Equal(TimeSpan.FromMinutes(1), elements.Client.HeartbeatIntr);
            Assert.Equal(42, elements.Timeout.Value);
        }
    }
}
