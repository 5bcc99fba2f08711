// Stand-in for Awesomium.NET 1.7 (Awesomium.Core): a plain offscreen browser built on AngleSharp, not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AngleSharp.Io;

namespace Awesomium.Core
{
    public static class WebCore
    {
        /// <summary>Asked about every request and every main-frame navigation of every view.</summary>
        public static IResourceInterceptor ResourceInterceptor { get; set; }

        public static WebSession CreateWebSession(WebPreferences preferences) { return new WebSession(preferences); }

        public static WebView CreateWebView(int width, int height, WebSession session) { return new WebView(session); }

        /// <summary>Runs the work on the calling thread: views here have no engine thread of their own.</summary>
        public static T DoWork<T>(Func<T> work) { return work(); }
    }

    public class WebPreferences
    {
        /// <summary>"host:port" of the HTTP proxy every request goes through; null or empty goes direct.</summary>
        public string ProxyConfig { get; set; }
        public bool WebSecurity { get; set; }
    }

    /// <summary>Shared by its views: one HTTP client (through the proxy) and one cookie jar.</summary>
    public class WebSession
    {
        private CookieContainer _cookies = new CookieContainer();
        private readonly HttpClient _client;

        internal WebSession(WebPreferences preferences)
        {
            Preferences = preferences;
            var handler = new HttpClientHandler { UseCookies = false, AllowAutoRedirect = false, AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate };
            if (!string.IsNullOrEmpty(preferences.ProxyConfig))
            {
                handler.Proxy = new Proxy(new Uri(preferences.ProxyConfig.Contains("://") ? preferences.ProxyConfig : "http://" + preferences.ProxyConfig));
                handler.UseProxy = true;
            }
            else handler.UseProxy = false;
            _client = new HttpClient(handler);
        }

        public WebPreferences Preferences { get; private set; }

        public void ClearCookies() { _cookies = new CookieContainer(); }

        /// <summary>Nothing is cached here: every load goes to the network, so there is nothing to drop.</summary>
        public void ClearCache() { }

        /// <summary>Takes the cookie in Set-Cookie form. Cookies live in memory only, so each one ends with the session anyway.</summary>
        public void SetCookie(Uri url, string cookie, bool httpOnly, bool forceSession)
        {
            _cookies.SetCookies(url, httpOnly ? cookie + "; HttpOnly" : cookie);
        }

        /// <summary>The cookies page script may see (document.cookie).</summary>
        internal string ScriptCookies(Uri url)
        {
            return string.Join("; ", _cookies.GetCookies(url).Cast<Cookie>().Where(c => !c.HttpOnly).Select(c => c.Name + "=" + c.Value));
        }

        internal void StoreCookies(Uri url, string setCookie)
        {
            try { _cookies.SetCookies(url, setCookie); }
            catch (CookieException) { } // a browser drops a cookie it cannot parse
        }

        /// <summary>One HTTP exchange: the interceptor first, then the network with this session's cookies.</summary>
        internal async Task<IResponse> FetchAsync(Request request, CancellationToken cancel)
        {
            var url = new Uri(request.Address.Href);
            var method = request.Method.ToString().ToUpperInvariant();
            var file = WebCore.ResourceInterceptor?.OnRequest(new ResourceRequest(url,
                string.Join("\r\n", request.Headers.Select(h => h.Key + ": " + h.Value))));
            try
            {
                if (file != null && file.Exists)
                    return new DefaultResponse { Address = request.Address, StatusCode = HttpStatusCode.OK, Content = new MemoryStream(File.ReadAllBytes(file.FilePath)) };
                var message = new HttpRequestMessage(new System.Net.Http.HttpMethod(method), url);
                if (request.Content != null && method != "GET") message.Content = new StreamContent(request.Content);
                foreach (var h in request.Headers)
                {
                    if (h.Key.Equals("Cookie", StringComparison.OrdinalIgnoreCase)) continue;
                    if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                var cookie = _cookies.GetCookieHeader(url);
                if (cookie.Length > 0) message.Headers.TryAddWithoutValidation("Cookie", cookie);
                using (var response = await _client.SendAsync(message, cancel).ConfigureAwait(false))
                {
                    var result = new DefaultResponse { Address = request.Address, StatusCode = response.StatusCode, Content = new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false)) };
                    foreach (var h in response.Headers.Concat(response.Content.Headers))
                    {
                        if (h.Key.Equals("Set-Cookie", StringComparison.OrdinalIgnoreCase))
                            foreach (var v in h.Value) StoreCookies(url, v);
                        result.Headers[h.Key] = string.Join(", ", h.Value);
                    }
                    return result;
                }
            }
            finally
            {
                file?.Dispose();
            }
        }

        /// <summary>Sends every address to the proxy, loopback ones too (WebProxy would bypass those).</summary>
        private sealed class Proxy : IWebProxy
        {
            private readonly Uri _uri;
            public Proxy(Uri uri) { _uri = uri; }
            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) { return _uri; }
            public bool IsBypassed(Uri host) { return false; }
        }
    }
}
