using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using JalmeBex.Utility.Misc.QuickTcpSvc;
using Xunit;

namespace JalmeBex.Utility.Misc.Tests
{
    public class MiscTests
    {
        [Fact]
        public void AuthImageCreatorDrawsAJpegWithTheCode()
        {
            string code;
            using (MemoryStream stream = new AuthImageCreator { CharSeed = "AB", NoiseLineNum = 2 }.GetImgWithValidateCode(5, 120, 40, out code))
            {
                Assert.Matches("^[AB]{5}$", code);
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { stream.GetBuffer()[0], stream.GetBuffer()[1] });
                using (Image image = Image.FromStream(stream))
                {
                    Assert.Equal(new Size(120, 40), image.Size);
                }
            }
        }

        [Fact]
        public void PostDataSendsAFormAndReturnsTheReply()
        {
            int port = FreePort();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
                listener.Start();
                Task<string> server = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    byte[] reply = System.Text.Encoding.UTF8.GetBytes("got " + body);
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                    return context.Request.ContentType;
                });

                string result = HttpRequestHelper.PostData(string.Format("http://127.0.0.1:{0}/login", port), "user=a&pin=1");
                Assert.Equal("got user=a&pin=1", result);
                Assert.Equal("application/x-www-form-urlencoded", server.Result);
            }
        }

        [Fact]
        public void PostData2CompletesEachRequestSoLaterOnesToTheHostGoThrough()
        {
            int port = FreePort();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
                listener.Start();
                var bodies = new System.Collections.Concurrent.ConcurrentQueue<string>();
                Task.Run(() =>
                {
                    for (int i = 0; i < 3; i++)
                    {
                        HttpListenerContext context = listener.GetContext();
                        bodies.Enqueue(new StreamReader(context.Request.InputStream).ReadToEnd());
                        context.Response.Close();
                    }
                });

                // the connections per host are limited (2): a request left open blocks the third
                Task client = Task.Run(() =>
                {
                    for (int i = 0; i < 3; i++)
                    {
                        HttpRequestHelper.PostData2(string.Format("http://127.0.0.1:{0}/event", port), "<e" + i + "/>");
                    }
                });
                Assert.True(client.Wait(10000));
                Assert.Equal(new[] { "<e0/>", "<e1/>", "<e2/>" }, bodies);
            }
        }

        [Fact]
        public void XmlHelperRoundTripsTheXmlModels()
        {
            var command = new StructureCommand<LicenseBase>
            {
                Command = 7,
                Arguments = new LicenseBase { Description = "d", LicenseContent = "c", Signature = "s" }
            };
            string xml = XmlHelper.ToXmlString(command);
            var back = XmlHelper.Parse<StructureCommand<LicenseBase>>(xml);
            Assert.Equal(7, back.Command);
            ObjectCompare.Compare(command.Arguments, back.Arguments, new[] { "Description", "LicenseContent", "Signature" });
            back.Arguments.Signature = null;
            Assert.Throws<Exception>(() => ObjectCompare.Compare(command.Arguments, back.Arguments, new[] { "Signature" }));

            var response = XmlHelper.Parse<CommandResponse>(CommandResponse.GetResponseXml(CommandResponse.ResponseNoCmdMgr));
            Assert.Equal(CommandResponse.ResponseNoCmdMgr, response.ResponseCode);
            Assert.ThrowsAny<InvalidOperationException>(() => XmlHelper.Parse<LicenseBase>("<Other/>"));
        }

        [Fact]
        public void SystemInfoSeesAPortInUse()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                Assert.False(SystemInfo.PortIsAvailable(port));
                Assert.Contains(port, SystemInfo.GetUsedPorts());
                int free = SystemInfo.GetFirstAvailablePort(port, port + 100);
                Assert.True(free > port);
                Assert.Equal(-1, SystemInfo.GetFirstAvailablePort(port, port + 1));
            }
            finally
            {
                listener.Stop();
            }
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
