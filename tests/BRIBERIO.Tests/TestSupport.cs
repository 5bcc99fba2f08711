using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.IOC;
using BRIBERIO.Ioc;
using BRIBERIO.Runner;
using BRIBERIO.Services;
using BRIBERIO.Tools.Api.BrowserTypes;
using BRIBERIO.Utils;

namespace BRIBERIO.Tests
{
    /// <summary>
    /// Runs the UI calls in place, one at a time, on the caller's thread.
    /// </summary>
    internal class InlineUiAdapter : IUiAdapter
    {
        private readonly object _gate = new object();

        public void Invoke(Action action)
        {
            lock (_gate)
                action();
        }
    }

    internal static class TestSupport
    {
        /// <summary>
        /// A fresh data folder (or the given one), the registrations the runner makes and UI calls run in
        /// place (the runner's adapter needs its dispatcher).
        /// </summary>
        public static void StartAsRunner(string dataDirectory = null)
        {
            FilesSettings.DataDirectory = dataDirectory ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(FilesSettings.DataDirectory);
            // The snapshot manager takes its folder from the data folder only once per process.
            SessionSnapshotManager.Instance.Config.Path = FilesSettings.SnapshotsDirectory;
            IocCore.Instance.Register(new NativeIocActivator());
            IocCore.Instance.Register(new BriberioServiceIocActivator());
            IocCore.Instance.RegisterInstance<IUiAdapter>(new InlineUiAdapter());
        }

        /// <summary>
        /// A browser adapter made as the runner makes it.
        /// </summary>
        public static IBrowserAdapter NewRunnerAdapter()
        {
            return IocCore.Instance.Resolve<IChromium>(new SvtrunnerBrowserView()).Create(false);
        }

        /// <summary>
        /// A 127.0.0.1 port that nothing listens on now.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// Serves pages on 127.0.0.1 at a free port. The page function gives each request's status and body;
    /// the body of a 302 is the path to redirect to. Each request is logged as "METHOD /path".
    /// </summary>
    internal sealed class PageServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<HttpListenerContext, Tuple<int, string>> _page;
        public readonly List<string> Requests = new List<string>();

        /// <summary>"http://127.0.0.1:port", without the closing slash.</summary>
        public readonly string Root;

        public PageServer(IDictionary<string, Tuple<int, string>> pages)
            : this(c => pages.TryGetValue(c.Request.Url.AbsolutePath, out var page) ? page : Tuple.Create(404, ""))
        {
        }

        public PageServer(Func<HttpListenerContext, Tuple<int, string>> page)
        {
            _page = page;
            Root = "http://127.0.0.1:" + TestSupport.FreePort();
            _listener.Prefixes.Add(Root + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                lock (Requests) Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
                var page = _page(context);
                context.Response.StatusCode = page.Item1;
                if (page.Item1 == 302)
                {
                    context.Response.RedirectLocation = Root + page.Item2;
                    page = Tuple.Create(302, "");
                }
                var body = Encoding.UTF8.GetBytes(page.Item2);
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
