using System;
using System.Collections;
using System.ServiceModel;
using System.Threading;
using JalmeBex.Utility.Misc.CrossDomainComm;
using Xunit;
using Reference = JalmeBex.Utility.Misc.CrossDomainCommReference;

namespace JalmeBex.Utility.Misc.Tests
{
    /// <summary>
    /// WCF job: DefaultComm served on a loopback net.tcp host, reached through the CommClient proxy.
    /// (DefaultSvcHostUtil/CommClientFactory set NetTcpBinding.ReliableSession, which Mono lacks.)
    /// </summary>
    public class CommTests
    {
        private class CommMgr : ICommMgr
        {
            public event Action<int, string> ServerEvent;
            public bool Initialize(IDictionary setting) { return true; }
            public string GetHostId() { return "camera-host"; }
            public void Dispose() { }

            public int HandleCommand(int code, string commandXmlText)
            {
                if (code < 0)
                {
                    throw new InvalidOperationException("bad command");
                }
                return code + commandXmlText.Length;
            }

            public string GetResponse(int code, string argXmlText)
            {
                if (code < 0)
                {
                    throw new InvalidOperationException("bad request");
                }
                return "<reply code=\"" + code + "\">" + argXmlText + "</reply>";
            }

            public void Raise(int code, string xml) { ServerEvent(code, xml); }
        }

        private class Callback : Reference.ICommCallback
        {
            public readonly ManualResetEventSlim Received = new ManualResetEventSlim();
            public string Event;

            public void OnCallbackEvent(string moduleId, int code, string eventXml)
            {
                Event = moduleId + "/" + code + "/" + eventXml;
                Received.Set();
            }
        }

        [Fact]
        public void ClientCallsTheServiceAndReceivesItsEvents()
        {
            var mgr = new CommMgr();
            string address = string.Format("net.tcp://127.0.0.1:{0}/comm/", MiscTests.FreePort());
            var binding = new NetTcpBinding(SecurityMode.None);
            var host = new ServiceHost(new DefaultComm(mgr), new Uri(address));
            host.AddServiceEndpoint(typeof(IComm), binding, address);
            host.Open();
            var callback = new Callback();
            var client = new Reference.CommClient(new InstanceContext(callback), binding, new EndpointAddress(address));
            try
            {
                Assert.Equal("camera-host", client.Connect());
                Assert.Equal(16, client.SetCommand(10, "<cmd/>"));
                Assert.Equal("<reply code=\"3\"><a/></reply>", client.GetResponse(3, "<a/>"));

                // errors of the host come back as -1 / empty
                Assert.Equal(-1, client.SetCommand(-1, "<cmd/>"));
                Assert.Equal(string.Empty, client.GetResponse(-1, "<a/>"));

                mgr.Raise(5, "<event/>");
                Assert.True(callback.Received.Wait(5000));
                Assert.Equal("camera-host/5/<event/>", callback.Event);

                // Disconnect is not checked here: Mono's WCF hands out a new callback proxy per
                // call, so DefaultComm cannot find the one Connect stored.
                client.Disconnect();
            }
            finally
            {
                client.Abort();
                host.Abort();
            }
        }
    }
}
