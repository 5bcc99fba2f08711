// Stands in for FiddlerCore: serves one client connection of the loopback proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;

namespace Fiddler
{
    /// <summary>
    /// Forwards each request of one keep-alive connection (absolute-URI form) with its headers and
    /// body, and sends the whole response back; a failed forward gets a 502 saying "[Fiddler]".
    /// </summary>
    internal static class ProxyConnection
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        private static readonly HashSet<string> HopHeaders = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {"Connection", "Proxy-Connection", "Keep-Alive", "Proxy-Authorization", "TE", "Trailer", "Transfer-Encoding", "Upgrade", "Expect", "Host", "Content-Length"};

        // Cookies, redirects and compression are left to the client: headers pass as they are.
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler
            {UseProxy = false, UseCookies = false, AllowAutoRedirect = false, AutomaticDecompression = DecompressionMethods.None});

        public static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (var net = client.GetStream())
                {
                    var input = new BufferedStream(net);
                    while (serveOne(input, net)) { }
                }
            }
            catch (Exception)
            {
                // The client went away or sent something that is not HTTP: the connection ends.
            }
        }

        private static bool serveOne(Stream input, Stream output)
        {
            var parts = (readLine(input) ?? "").Split(' ');
            if (parts.Length != 3) return false;
            var headers = new List<KeyValuePair<string, string>>();
            for (string line; !string.IsNullOrEmpty(line = readLine(input));)
                if (line.IndexOf(':') > 0)
                    headers.Add(new KeyValuePair<string, string>(line.Substring(0, line.IndexOf(':')).Trim(), line.Substring(line.IndexOf(':') + 1).Trim()));
            Func<string, string> header = name => headers.FirstOrDefault(h => h.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
            Func<string, string, bool> has = (name, value) => value.Equals(header(name), StringComparison.OrdinalIgnoreCase);

            var keepAlive = parts[2] == "HTTP/1.1"
                ? !has("Connection", "close") && !has("Proxy-Connection", "close")
                : has("Connection", "keep-alive") || has("Proxy-Connection", "keep-alive");
            if (has("Expect", "100-continue")) write(output, "HTTP/1.1 100 Continue\r\n\r\n", null);
            var body = has("Transfer-Encoding", "chunked") ? readChunked(input)
                : header("Content-Length") != null ? readBytes(input, int.Parse(header("Content-Length"))) : null;

            // A CONNECT request is forwarded like any other request here, not tunnelled as
            // FiddlerCore tunnels it, so HTTPS through this proxy does not pass as it would
            // through FiddlerCore.
            var url = parts[1].StartsWith("/") ? "http://" + header("Host") + parts[1] : parts[1];
            var session = new Session(parts[0], url);
            FiddlerApplication.RaiseBeforeRequest(session);
            var reason = "Bad Gateway";
            byte[] responseBody;
            try
            {
                responseBody = forward(session, headers, body, ref reason);
            }
            catch (Exception e)
            {
                session.responseCode = 502;
                session.ResponseHeaders.Clear();
                session.ResponseHeaders.Add(new KeyValuePair<string, string>("Content-Type", "text/html; charset=UTF-8"));
                responseBody = Encoding.UTF8.GetBytes(WebUtility.HtmlEncode("[Fiddler] The connection to '" + url + "' failed. " + (e.InnerException ?? e).Message));
            }
            // Raised before the client gets its response, so whoever sees the response finds it reported.
            FiddlerApplication.RaiseAfterSessionComplete(session);

            var head = new StringBuilder("HTTP/1.1 " + session.responseCode + " " + reason + "\r\n");
            foreach (var h in session.ResponseHeaders) head.Append(h.Key + ": " + h.Value + "\r\n");
            head.Append("Content-Length: " + responseBody.Length + (keepAlive ? "\r\nConnection: keep-alive\r\n\r\n" : "\r\nConnection: close\r\n\r\n"));
            write(output, head.ToString(), responseBody);
            return keepAlive;
        }

        private static byte[] forward(Session session, List<KeyValuePair<string, string>> headers, byte[] body, ref string reason)
        {
            var request = new HttpRequestMessage(new HttpMethod(session.RequestMethod), session.fullUrl);
            if (body != null && body.Length > 0) request.Content = new ByteArrayContent(body);
            foreach (var h in headers.Where(h => !HopHeaders.Contains(h.Key)))
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
            {
                var responseBody = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                session.responseCode = (int) response.StatusCode;
                reason = response.ReasonPhrase;
                foreach (var h in response.Headers.Concat(response.Content.Headers).Where(h => !HopHeaders.Contains(h.Key)))
                foreach (var value in h.Value)
                    session.ResponseHeaders.Add(new KeyValuePair<string, string>(h.Key, value));
                return responseBody;
            }
        }

        private static string readLine(Stream input)
        {
            var line = new StringBuilder();
            int b;
            while ((b = input.ReadByte()) != -1 && b != '\n') line.Append((char) b);
            return b == -1 && line.Length == 0 ? null : line.ToString().TrimEnd('\r');
        }

        private static byte[] readBytes(Stream input, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = input.Read(buffer, read, count - read)) <= 0) throw new EndOfStreamException();
            return buffer;
        }

        private static byte[] readChunked(Stream input)
        {
            var body = new MemoryStream();
            int size;
            while ((size = Convert.ToInt32(readLine(input).Split(';')[0].Trim(), 16)) > 0)
            {
                body.Write(readBytes(input, size), 0, size);
                readLine(input);
            }
            while (!string.IsNullOrEmpty(readLine(input))) { }
            return body.ToArray();
        }

        private static void write(Stream output, string head, byte[] body)
        {
            var bytes = Latin1.GetBytes(head);
            output.Write(bytes, 0, bytes.Length);
            if (body != null) output.Write(body, 0, body.Length);
            output.Flush();
        }
    }
}
