// Example of the library's use, run by the README's example command (Mono's csharp):
// a QuickTcp server and client on this machine exchange one XML message.
using System.Text;
using System.Threading;
using JalmeBex.Utility.Misc;
using JalmeBex.Utility.Misc.QuickTcpSvc;

class ReplyHandler : ITcpSvrMsgHandler
{
    public bool Authenticate(int clientHandle, byte[] data, int startIndex, int length) { return true; }
    public string HandleXmlCommand(int clientHandle, int code, string xml) { return "<reply code=\"" + code + "\">" + xml + "</reply>"; }
    public byte[] HandleRawMessage(int clientHandle, byte[] data, int startIndex, int length) { return null; }
    public void SetServiceInstance(QuickTcpService tcpService) { }
    public void Dispose() { }
}

class Login : ITcpClientMsgHandler
{
    public byte[] GetAuthenticateInfo() { return Encoding.UTF8.GetBytes("user"); }
}

int port = SystemInfo.GetFirstAvailablePort(9000, 10000);
var server = new QuickTcpService(new QuickTcpSvcConfig { Port = port }, new ReplyHandler(), null);
var client = new QuickTcpClient(new QuickTcpClientConfig { ServerAddress = "127.0.0.1", Port = port }, new Login(), null);
var connected = new ManualResetEvent(false);
client.StatusChanged += (sender, status) => { if (status == QuickTcpClientStatus.Connected) connected.Set(); };

if (server.Start() && client.ConnectToServer() && connected.WaitOne(5000))
    Console.WriteLine("reply from the server: " + client.SendXmlMsg(1, "<hello/>", TimeSpan.FromSeconds(5)));
client.Disconnect();
server.Stop();
