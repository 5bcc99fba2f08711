// Stands in for FiddlerCore: FiddlerApplication starts and stops the loopback proxy and raises its events.
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Fiddler
{
    /// <summary>
    /// BeforeRequest is raised before a request is forwarded, AfterSessionComplete once its
    /// response (or the 502 for a failed forward) is complete, just before it goes back to the
    /// client; both on the connection's own thread, so handlers run concurrently.
    /// </summary>
    public static class FiddlerApplication
    {
        private static readonly object _sync = new object();
        private static TcpListener _listener;

        public static event SessionStateHandler BeforeRequest;

        public static event SessionStateHandler AfterSessionComplete;

        public static int ListenPort { get; private set; }

        public static bool IsStarted() => _listener != null;

        /// <summary>
        /// Listens on 127.0.0.1; port 0 takes a free port, which ListenPort then gives.
        /// </summary>
        public static void Startup(int port)
        {
            lock (_sync)
            {
                if (_listener != null) return;
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                ListenPort = ((IPEndPoint) listener.LocalEndpoint).Port;
                _listener = listener;
                new Thread(() => accept(listener)) {IsBackground = true}.Start();
            }
        }

        public static void Shutdown()
        {
            lock (_sync)
            {
                _listener?.Stop();
                _listener = null;
            }
        }

        internal static void RaiseBeforeRequest(Session session) => BeforeRequest?.Invoke(session);

        internal static void RaiseAfterSessionComplete(Session session) => AfterSessionComplete?.Invoke(session);

        private static void accept(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => ProxyConnection.Serve(client)) {IsBackground = true}.Start();
                }
            }
            catch (System.Exception)
            {
                // Shutdown stopped the listener.
            }
        }
    }
}
