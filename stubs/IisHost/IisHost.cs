/*
 * Stand-in for IIS (this project's own code, not a Microsoft product): serves one ASP.NET site
 * folder on 127.0.0.1 with System.Web's own runtime. ApplicationHost creates the site's
 * application domain, an HttpListener inside it takes the requests, and each request runs
 * through HttpRuntime.ProcessRequest (Global.asax, modules, routing, MVC, Web API, static files).
 *
 *   mono IisHost.exe <site folder> [port]      (port 8080 when not given)
 *
 * ApplicationHost loads this program from the site's bin/, so it copies itself there first. When
 * the site's domain restarts (a new bin/ or Web.config), a new domain takes over the port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace IisHost
{
    /// <summary>
    /// Main copies the program into bin/ only when the bytes differ, then loops. Each pass creates
    /// a new application domain holding a SiteHost, starts its listener and blocks until the
    /// runtime calls Stop. SiteHost's accept thread hands every request to the thread pool. There a
    /// ListenerWorkerRequest collects the status, headers and body in memory and writes them to the
    /// listener response once, in EndOfRequest.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: IisHost.exe <site folder> [port]");
                return 1;
            }
            string site = Path.GetFullPath(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8080;

            string self = typeof(Program).Assembly.Location;
            string copy = Path.Combine(site, "bin", Path.GetFileName(self));
            // An unchanged copy is left alone: a new file in bin/ would restart a site already running.
            if (!string.Equals(Path.GetFullPath(self), copy, StringComparison.Ordinal)
                && !(File.Exists(copy) && File.ReadAllBytes(copy).SequenceEqual(File.ReadAllBytes(self))))
            {
                File.Copy(self, copy, true);
            }

            string prefix = "http://127.0.0.1:" + port + "/";
            // The site's domain ends when its bin/ or Web.config changes (as under IIS); the next
            // one then takes over the port.
            while (true)
            {
                var host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", site);
                host.Start(prefix);
                Console.WriteLine("Serving " + site + " on " + prefix);
                try
                {
                    host.WaitForStop();
                }
                catch (Exception)
                {
                }
                Thread.Sleep(500);
            }
        }
    }

    /// <summary>Lives in the site's application domain and feeds it the listener's requests.</summary>
    public class SiteHost : MarshalByRefObject, IRegisteredObject
    {
        private HttpListener listener;
        private readonly ManualResetEvent stopped = new ManualResetEvent(false);

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Start(string prefix)
        {
            HostingEnvironment.RegisterObject(this);
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        /// <summary>Called by the runtime when the site's domain shuts down.</summary>
        public void Stop(bool immediate)
        {
            listener.Close();
            HostingEnvironment.UnregisterObject(this);
            stopped.Set();
        }

        public void WaitForStop()
        {
            stopped.WaitOne();
        }

        private void Loop()
        {
            try
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }
            catch (Exception) when (!listener.IsListening)
            {
            }
        }

        private static void Serve(HttpListenerContext context)
        {
            var request = new ListenerWorkerRequest(context);
            try
            {
                HttpRuntime.ProcessRequest(request);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                request.Fail();
            }
        }
    }

    /// <summary>One request of the listener as System.Web's runtime reads and answers it.</summary>
    public class ListenerWorkerRequest : SimpleWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly MemoryStream body = new MemoryStream();
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private int status = 200;
        private string statusText = "OK";
        private bool ended;

        public ListenerWorkerRequest(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            this.context = context;
        }

        public override string GetUriPath() { return Uri.UnescapeDataString(context.Request.Url.AbsolutePath); }
        public override string GetFilePath() { return GetUriPath(); }
        public override string GetPathInfo() { return ""; }
        public override string GetFilePathTranslated() { return MapPath(GetUriPath()); }
        public override string GetQueryString() { return context.Request.Url.Query.TrimStart('?'); }
        public override string GetRawUrl() { return context.Request.RawUrl; }
        public override string GetHttpVerbName() { return context.Request.HttpMethod; }
        public override string GetHttpVersion() { return "HTTP/" + context.Request.ProtocolVersion; }
        public override string GetRemoteAddress() { return context.Request.RemoteEndPoint.Address.ToString(); }
        public override int GetRemotePort() { return context.Request.RemoteEndPoint.Port; }
        public override string GetLocalAddress() { return context.Request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return context.Request.LocalEndPoint.Port; }
        public override string GetServerName() { return context.Request.Url.Host; }

        public override string GetKnownRequestHeader(int index)
        {
            return context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var list = new List<string[]>();
            foreach (string name in context.Request.Headers.AllKeys)
            {
                if (GetKnownRequestHeaderIndex(name) < 0)
                {
                    list.Add(new[] { name, context.Request.Headers[name] });
                }
            }
            return list.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return null; }
        public override bool IsEntireEntityBodyIsPreloaded() { return false; }

        public override int ReadEntityBody(byte[] buffer, int size)
        {
            return ReadEntityBody(buffer, 0, size);
        }

        public override int ReadEntityBody(byte[] buffer, int offset, int size)
        {
            return context.Request.HasEntityBody ? context.Request.InputStream.Read(buffer, offset, size) : 0;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            status = statusCode;
            statusText = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            body.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                SendResponseFromFile(file.SafeFileHandle.DangerousGetHandle(), offset, length < 0 ? file.Length - offset : length, file);
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            using (var file = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
            {
                SendResponseFromFile(handle, offset, length, file);
            }
        }

        private void SendResponseFromFile(IntPtr handle, long offset, long length, Stream file)
        {
            file.Seek(offset, SeekOrigin.Begin);
            byte[] buffer = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = file.Read(buffer, read, (int)length - read);
                if (n <= 0) break;
                read += n;
            }
            body.Write(buffer, 0, read);
        }

        /// <summary>
        /// A flush that is not final sends nothing, so the whole response stays in memory until the
        /// request ends, whereas IIS sends flushed output to the client as it goes.
        /// </summary>
        public override void FlushResponse(bool finalFlush)
        {
            if (finalFlush)
            {
                EndOfRequest();
            }
        }

        public override void EndOfRequest()
        {
            if (ended) return;
            ended = true;
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.StatusDescription = statusText ?? "";
            foreach (var header in headers)
            {
                if (header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)
                    || header.Key.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    response.ContentType = header.Value;
                }
                else
                {
                    response.AppendHeader(header.Key, header.Value);
                }
            }
            // The runtime's Content-Length and Transfer-Encoding headers are dropped above, and
            // the length is set from the buffered body, so no response goes out chunked, unlike
            // under IIS, which can send chunked responses.
            response.ContentLength64 = body.Length;
            if (body.Length > 0)
            {
                response.OutputStream.Write(body.GetBuffer(), 0, (int)body.Length);
            }
            response.Close();
        }

        /// <summary>Answers 500 when the runtime itself failed before ending the request.</summary>
        public void Fail()
        {
            if (ended) return;
            status = 500;
            statusText = "Internal Server Error";
            EndOfRequest();
        }
    }
}
