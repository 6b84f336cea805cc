using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using JalmeBex.Utility.Misc.QuickTcpSvc;
using Xunit;

namespace JalmeBex.Utility.Misc.Tests
{
    public class QuickTcpTests
    {
        private const int Wait = 5000;

        private class SvrHandler : ITcpSvrMsgHandler
        {
            public int LastClient;

            public bool Authenticate(int clientHandle, byte[] data, int startIndex, int length)
            {
                LastClient = clientHandle;
                return Encoding.UTF8.GetString(data, startIndex, length).TrimEnd('\0') == "user:pwd";
            }

            // code 0 gets no reply
            public string HandleXmlCommand(int clientHandle, int code, string xml)
            {
                return code == 0 ? null : "<reply code=\"" + code + "\">" + xml + "</reply>";
            }

            public byte[] HandleRawMessage(int clientHandle, byte[] data, int startIndex, int length)
            {
                return data.Skip(startIndex).Take(length).Reverse().ToArray();
            }

            public QuickTcpService Service;

            public void SetServiceInstance(QuickTcpService tcpService)
            {
                Service = tcpService;
            }

            public void Dispose() { }
        }

        private class CliHandler : ITcpClientMsgHandler
        {
            public string Auth = "user:pwd";

            public byte[] GetAuthenticateInfo()
            {
                return Encoding.UTF8.GetBytes(Auth);
            }
        }

        private static QuickTcpService StartServer(SvrHandler handler, List<byte[]> keys, out int port, int maxClient = 4)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var svc = new QuickTcpService(new QuickTcpSvcConfig { Port = port, MaxClient = maxClient }, handler, keys);
            Assert.True(svc.Start());
            return svc;
        }

        private static QuickTcpClient Connect(int port, List<byte[]> keys, BlockingCollection<QuickTcpClientStatus> statuses, string auth = "user:pwd")
        {
            var client = new QuickTcpClient(new QuickTcpClientConfig { ServerAddress = "127.0.0.1", Port = port }, new CliHandler { Auth = auth }, keys);
            client.StatusChanged += (sender, status) => statuses.Add(status);
            Assert.True(client.ConnectToServer());
            return client;
        }

        private static bool Reaches(BlockingCollection<QuickTcpClientStatus> statuses, QuickTcpClientStatus wanted, params QuickTcpClientStatus[] notBefore)
        {
            QuickTcpClientStatus status;
            while (statuses.TryTake(out status, Wait))
            {
                if (status == wanted)
                    return true;
                Assert.DoesNotContain(status, notBefore);
            }
            return false;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClientAndServerExchangeMessagesAndEvents(bool encrypted)
        {
            var keys = encrypted ? new List<byte[]> { Encoding.ASCII.GetBytes("0123456789ABCDEF"), Encoding.ASCII.GetBytes("FEDCBA9876543210") } : null;
            var handler = new SvrHandler();
            int port;
            var svc = StartServer(handler, keys, out port);
            var statuses = new BlockingCollection<QuickTcpClientStatus>();
            var client = Connect(port, keys, statuses);
            var xmlEvents = new BlockingCollection<string>();
            var rawEvents = new BlockingCollection<byte[]>();
            client.PushXmlEventArrived += (sender, type, xml) => xmlEvents.Add(type + xml);
            client.PushRawEventArrived += (sender, data) => rawEvents.Add(data);
            try
            {
                Assert.True(Reaches(statuses, QuickTcpClientStatus.Connected));

                // larger than the receive buffers: both sides get the packages in pieces
                string xml = "<cmd>" + new string('x', 20000) + "</cmd>";
                Assert.Equal("<reply code=\"7\">" + xml + "</reply>", client.SendXmlMsg(7, xml));
                byte[] raw = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
                Assert.Equal(raw.Reverse(), client.SendRawMsg(raw));

                // the handler publishes through the service it was handed
                handler.Service.PublishEvent("test", 3, "<event/>");
                string received;
                Assert.True(xmlEvents.TryTake(out received, Wait));
                Assert.Equal("3<event/>", received);
                svc.SendMessageTo(handler.LastClient, 4, "<only/>");
                Assert.True(xmlEvents.TryTake(out received, Wait));
                Assert.Equal("4<only/>", received);
                svc.PublishEvent("test", raw);
                byte[] rawReceived;
                Assert.True(rawEvents.TryTake(out rawReceived, Wait));
                Assert.Equal(raw, rawReceived);

                svc.Stop();
                Assert.True(Reaches(statuses, QuickTcpClientStatus.Disconnected));
            }
            finally
            {
                client.Disconnect();
                svc.Stop();
            }
        }

        [Fact]
        public void RequestsFromSeveralThreadsEachGetTheirOwnReply()
        {
            int port;
            var svc = StartServer(new SvrHandler(), null, out port);
            var statuses = new BlockingCollection<QuickTcpClientStatus>();
            var client = Connect(port, null, statuses);
            try
            {
                Assert.True(Reaches(statuses, QuickTcpClientStatus.Connected));
                var answered = new ConcurrentBag<string>();
                var threads = Enumerable.Range(1, 16).Select(t => new System.Threading.Thread(() =>
                {
                    for (int i = 0; i < 5; i++)
                        answered.Add(client.SendXmlMsg(t, "<n>" + i + "</n>") == "<reply code=\"" + t + "\"><n>" + i + "</n></reply>" ? "own" : "other");
                })).ToList();
                threads.ForEach(thread => thread.Start());
                threads.ForEach(thread => thread.Join());
                Assert.Equal(Enumerable.Repeat("own", 80), answered);
            }
            finally
            {
                client.Disconnect();
                svc.Stop();
            }
        }

        [Fact]
        public void ServerRefusesUnknownKeyAndClientsPastItsCapacity()
        {
            var keys = new List<byte[]> { Encoding.ASCII.GetBytes("0123456789ABCDEF") };
            int port;
            var svc = StartServer(new SvrHandler(), keys, out port, 2);
            var statuses = new BlockingCollection<QuickTcpClientStatus>();
            var client = Connect(port, keys, statuses);
            try
            {
                Assert.True(Reaches(statuses, QuickTcpClientStatus.Connected));
                // the handler does not answer code 0: SendXmlMsg times out
                Assert.Equal(string.Empty, client.SendXmlMsg(0, "<cmd/>", TimeSpan.FromMilliseconds(300)));

                // a package naming a key the server does not have, header in two writes
                using (var raw = new TcpClient("127.0.0.1", port))
                {
                    var stream = raw.GetStream();
                    raw.ReceiveTimeout = Wait;
                    byte[] package = new byte[36 + 16];
                    BitConverter.GetBytes(0x4A53534A).CopyTo(package, 0);
                    BitConverter.GetBytes(16).CopyTo(package, 4);
                    BitConverter.GetBytes((int)QuickTcpMsgType.XmlMsg).CopyTo(package, 8);
                    BitConverter.GetBytes(77).CopyTo(package, 12);
                    BitConverter.GetBytes(5).CopyTo(package, 16);
                    stream.Write(package, 0, 10);
                    System.Threading.Thread.Sleep(50);
                    stream.Write(package, 10, package.Length - 10);

                    byte[] reply = new byte[36];
                    for (int n = 0, r = 1; n < reply.Length && r > 0; n += r)
                        r = stream.Read(reply, n, reply.Length - n);
                    Assert.Equal(QuickTcpMsgType.InvalidMsg, (QuickTcpMsgType)BitConverter.ToInt32(reply, 8));
                    Assert.Equal(77, BitConverter.ToInt32(reply, 12));

                    // a third client is past the capacity (2)
                    var fullStatuses = new BlockingCollection<QuickTcpClientStatus>();
                    var full = Connect(port, keys, fullStatuses);
                    Assert.True(Reaches(fullStatuses, QuickTcpClientStatus.Disconnected, QuickTcpClientStatus.Connected));
                    full.Disconnect();
                }
            }
            finally
            {
                client.Disconnect();
                svc.Stop();
            }
        }

        [Fact]
        public void ServerClosesAClientWithAWrongLogin()
        {
            int port;
            var svc = StartServer(new SvrHandler(), null, out port);
            var statuses = new BlockingCollection<QuickTcpClientStatus>();
            var client = Connect(port, null, statuses, "user:bad");
            try
            {
                Assert.True(Reaches(statuses, QuickTcpClientStatus.Disconnected, QuickTcpClientStatus.Connected));
            }
            finally
            {
                client.Disconnect();
                svc.Stop();
            }
        }
    }
}
