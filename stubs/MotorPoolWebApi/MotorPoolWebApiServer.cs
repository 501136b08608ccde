// Stand-in for the motor-pool web API, another program the code calls over HTTP on the local
// machine. On 127.0.0.1 (and as localhost) it serves
//   PUT    <app>/v1/KeyBox/Asset/Number          the Key Box asset API (KeyBoxAssetApiServer, <app>
//                                                the MotorPool Application Name): the body's
//                                                AssetNumber is kept for its SerialNumber and the
//                                                body is sent back,
//   DELETE <path>/api/SystemCache/<object>/<key>  the system-cache reset (DataPortalCache, <path>
//                                                the FasterWebApiUrl setting): the address is kept
//                                                with the request's credential.
// Anything else is answered 404.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace MotorPoolWebApi
{
    public sealed class MotorPoolWebApiServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>Starts serving on 127.0.0.1:port, under both 127.0.0.1 and localhost.</summary>
        public MotorPoolWebApiServer(int port)
        {
            this.listener.Prefixes.Add("http://" + IPAddress.Loopback + ":" + port + "/");
            this.listener.Prefixes.Add("http://localhost:" + port + "/");
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        /// <summary>The new asset numbers the Key Box was sent, by serial number.</summary>
        public ConcurrentDictionary<string, string> AssetNumbers { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>The cache resets received: the address's path and its Authorization header.</summary>
        public ConcurrentDictionary<string, string> CacheResets { get; } = new ConcurrentDictionary<string, string>();

        public void Dispose()
        {
            this.listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception) when (!this.listener.IsListening)
                {
                    return;
                }

                try
                {
                    this.Answer(context);
                }
                catch (Exception ex)
                {
                    Send(context.Response, 500, ex.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string method = context.Request.HttpMethod;
            if (method == "PUT" && path.EndsWith("/v1/KeyBox/Asset/Number", StringComparison.Ordinal))
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var asset = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(body);
                this.AssetNumbers[asset["SerialNumber"]] = asset["AssetNumber"];
                Send(context.Response, 200, body);
            }
            else if (method == "DELETE" && path.Contains("/api/SystemCache/"))
            {
                this.CacheResets[path] = context.Request.Headers["Authorization"];
                Send(context.Response, 200, string.Empty);
            }
            else
            {
                Send(context.Response, 404, "Not found: " + method + " " + path);
            }
        }

        private static void Send(HttpListenerResponse response, int status, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
