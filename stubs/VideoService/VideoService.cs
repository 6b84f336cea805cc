// Stands in for the video service that VideoClient calls (https://api.videoservice.example/service/desktop/,
// the app.config setting TalvaVoService): the data calls of TalvaVoDataAccessor, the update check of
// LoginWindow and the web login's miauth / miauthcallback. It serves http://*:<port>/service/desktop/
// from a JSON data file of cameras and tokens (see cameras.json):
//   VideoService.exe <port> <cameras.json>
// Calls other than update, miauth and miauthcallback need a valid "token" header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace VideoServiceStub
{
    public class VideoService
    {
        public const string Prefix = "/service/desktop/";
        private static readonly string[] DeviceKeys = { "did", "name", "p2p_id", "model", "isSetPincode" };
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject data;
        private readonly HashSet<string> tokens;
        private readonly string uploadDir = Path.Combine(Path.GetTempPath(), "VideoService");

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: VideoService.exe <port> <cameras.json>");
                return;
            }
            new VideoService(int.Parse(args[0]), args[1]).Start();
            Console.WriteLine("VideoService listening on http://*:{0}{1}", args[0], Prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public VideoService(int port, string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
            tokens = new HashSet<string>(data["tokens"].Values<string>());
            listener.Prefixes.Add("http://*:" + port + Prefix);
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                // Stopped
                return;
            }
            // One request at a time, so the state needs no other lock.
            lock (data)
            {
                try
                {
                    Handle(context);
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string call = request.Url.AbsolutePath.Substring(Prefix.Length);
            string did = request.QueryString["did"];
            JObject camera = data["cameras"].Children<JObject>().FirstOrDefault(c => (string)c["did"] == did);
            if (call == "update")
            {
                Reply(context, 200, Envelope(true, data["update"]));
            }
            else if (call == "miauth")
            {
                Reply(context, 200, "<html><body><a href=\"miauthcallback?code=" + Guid.NewGuid().ToString("N") + "\">Sign in</a></body></html>", "text/html");
            }
            else if (call == "miauthcallback" && !string.IsNullOrEmpty(request.QueryString["code"]))
            {
                // The login page reads the token from the script variable melvarixToken.
                string token = NewToken(null);
                Reply(context, 200, "<html><script>var melvarixToken = \"" + token + "\";</script></html>", "text/html");
            }
            else if (!tokens.Contains(request.Headers["token"] ?? ""))
            {
                Reply(context, 401, Envelope(false, null, "401", "invalid token"));
            }
            else if (call == "devices")
            {
                Reply(context, 200, Envelope(true, new JArray(data["cameras"].Children<JObject>().Select(c =>
                    new JObject(c.Properties().Where(p => DeviceKeys.Contains(p.Name)))))));
            }
            else if (call == "password")
            {
                // A camera with isSetPincode gives its password only with its PIN.
                bool ok = camera != null && ((int?)camera["isSetPincode"] ?? 0) == 0
                    || camera != null && (string)camera["pincode"] == request.QueryString["pincode"];
                JObject result = new JObject { { "p2p_id", camera == null ? null : camera["p2p_id"] }, { "ret", ok ? 1 : 0 } };
                if (ok)
                {
                    result["password"] = camera["password"];
                }
                Reply(context, 200, Envelope(ok, result, ok ? "0" : "403", ok ? "" : "unknown device or wrong pincode"));
            }
            else if ((call == "online" || call == "awaken") && camera != null)
            {
                // Waking makes a sleeping camera online; an offline one stays offline.
                if (call == "awaken" && (string)camera["status"] == "sleep")
                {
                    camera["status"] = "online";
                }
                Reply(context, 200, Envelope(true, new JObject { { "sysstatus", camera["status"] } }));
            }
            else if (call == "token")
            {
                Reply(context, 200, Envelope(true, new JObject { { "token", NewToken(request.Headers["token"]) } }));
            }
            else if (call == "log")
            {
                Directory.CreateDirectory(uploadDir);
                string name = Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(request.QueryString["name"] ?? "client.log");
                using (FileStream file = File.Create(Path.Combine(uploadDir, name)))
                {
                    request.InputStream.CopyTo(file);
                }
                string uri = "http://" + request.Url.Authority + Prefix + "logs/" + name;
                Reply(context, 200, Envelope(true, new JObject { { "uri", uri } }));
            }
            else if (call.StartsWith("logs/") && File.Exists(Path.Combine(uploadDir, Path.GetFileName(call))))
            {
                Reply(context, 200, File.ReadAllText(Path.Combine(uploadDir, Path.GetFileName(call))), "text/plain");
            }
            else if (call == "ip")
            {
                Reply(context, 200, Envelope(true, request.RemoteEndPoint.Address.ToString()));
            }
            else
            {
                Reply(context, 404, Envelope(false, null, "404", "unknown call or device"));
            }
        }

        /// <summary>
        /// Issues a new token and retires the old one.
        /// </summary>
        private string NewToken(string old)
        {
            string token = Guid.NewGuid().ToString("N");
            tokens.Remove(old ?? "");
            tokens.Add(token);
            return token;
        }

        private static string Envelope(bool succeeded, JToken result, string code = "0", string message = "")
        {
            return new JObject
            {
                { "status", succeeded ? "succeeded" : "failed" }, { "code", code }, { "message", message }, { "result", result }
            }.ToString();
        }

        private static void Reply(HttpListenerContext context, int status, string body, string contentType = "application/json")
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
