// Stand-in for Awesomium.NET 1.7 (Awesomium.Core): a plain offscreen browser built on AngleSharp, not the real engine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AngleSharp;
using AngleSharp.Browser;
using AngleSharp.Browser.Dom.Events;
using AngleSharp.Dom;
using AngleSharp.Io;
using AngleSharp.Js;
using AngleSharp.Scripting;
using Jint;
using Jint.Native;
using Jint.Native.Object;
using Jint.Runtime;
using Jint.Runtime.Interop;

namespace Awesomium.Core
{
    public interface IWebView : IDisposable
    {
        event CertificateErrorEventHandler CertificateError;
        event JavascriptRequestEventHandler JavascriptRequest;
        event JavascriptMessageEventHandler JavascriptMessage;
        event ConsoleMessageEventHandler ConsoleMessage;
        event UrlEventHandler AddressChanged;
        event DocumentReadyEventHandler DocumentReady;
        event EventHandler<LoadingFrameEventArgs> LoadingFrame;
        event EventHandler<FrameEventArgs> LoadingFrameComplete;
        event EventHandler<LoadingFrameFailedEventArgs> LoadingFrameFailed;
        event EventHandler<FileDialogEventArgs> SelectLocalFiles;
        event EventHandler<WebViewEventArgs> ProcessCreated;

        Uri Source { get; set; }
        bool IsNavigating { get; }
        string HTML { get; }
        string Title { get; }
        WebSession WebSession { get; }
        JSValue CreateGlobalJavascriptObject(string name);
        JSValue ExecuteJavascriptWithResult(string script);
        Error GetLastError();
        void Stop();
    }

    /// <summary>
    /// An offscreen browser on AngleSharp with AngleSharp.Js (Jint). Work happens on the calling thread:
    /// setting Source loads the page, runs its scripts, fetches its sub-resources and raises LoadingFrame,
    /// AddressChanged, DocumentReady and LoadingFrameComplete (or LoadingFrameFailed) before it returns.
    /// A navigation started by page script (a form submit, a link click) is done when that script returns,
    /// or, if it was started by a timer, the next time the view is asked IsNavigating.
    /// </summary>
    public class WebView : IWebView
    {
        private const string ResourceSelector = "img[src], script[src], iframe[src], frame[src], input[type=image][src], link[href][rel~=stylesheet], link[href][rel~=icon]";
        private readonly object _sync = new object();
        private readonly IBrowsingContext _context;
        private readonly JsScriptingService _js;
        private readonly Dictionary<string, JSObject> _globals = new Dictionary<string, JSObject>();
        private readonly ConditionalWeakTable<IDocument, Engine> _engines = new ConditionalWeakTable<IDocument, Engine>();
        private readonly ConcurrentQueue<ConsoleMessageEventArgs> _console = new ConcurrentQueue<ConsoleMessageEventArgs>();
        private readonly ConcurrentDictionary<string, bool> _requested = new ConcurrentDictionary<string, bool>();
        private CancellationTokenSource _cancel = new CancellationTokenSource();
        private DocumentRequest _pending;
        private volatile bool _own, _loading;
        private int _depth;
        private Error _error = Error.None;

        static WebView()
        {
            // Before AngleSharp registers the CodePages provider, whose answer for code page 0 calls kernel32
            // and fails under Mono (HttpListener, for one, asks for it).
            System.Text.Encoding.RegisterProvider(new AnsiCodePage());
        }

        internal WebView(WebSession session)
        {
            WebSession = session;
            var defaults = Configuration.Default.WithJs().WithNavigator().WithDefaultLoader(new LoaderOptions { IsResourceLoadingEnabled = true });
            // Any AngleSharp.Io object among the services makes AngleSharp.Js expose that library's DOM (XMLHttpRequest).
            var services = new object[] { new Requester(this), new Jar(session), new Navigator(this), new Scripts(this), new AngleSharp.Io.Cookie.MemoryFileHandler() };
            _context = BrowsingContext.New(new Configuration(services.Concat(defaults.Services)));
            _js = _context.GetService<JsScriptingService>();
            _context.AddEventListener("error", (s, e) =>
            {
                var error = (e as TrackEvent)?.Error as JavaScriptException;
                if (error != null) Uncaught(error);
            });
            Task.Run(() => _context.OpenNewAsync("about:blank", CancellationToken.None)).Wait();
        }

        public event CertificateErrorEventHandler CertificateError;
        public event JavascriptRequestEventHandler JavascriptRequest;
        public event JavascriptMessageEventHandler JavascriptMessage;
        public event ConsoleMessageEventHandler ConsoleMessage;
        public event UrlEventHandler AddressChanged;
        public event DocumentReadyEventHandler DocumentReady;
        public event EventHandler<LoadingFrameEventArgs> LoadingFrame;
        public event EventHandler<FrameEventArgs> LoadingFrameComplete;
        public event EventHandler<LoadingFrameFailedEventArgs> LoadingFrameFailed;
        /// <summary>
        /// Never raised in this stub, so a file input gets no files chosen through it; Awesomium
        /// raises it when a page asks for a file dialog.
        /// </summary>
        public event EventHandler<FileDialogEventArgs> SelectLocalFiles;
        /// <summary>
        /// Never raised in this stub, which starts no child process; Awesomium raises it when the
        /// view's process is created.
        /// </summary>
        public event EventHandler<WebViewEventArgs> ProcessCreated;
        /// <summary>
        /// Never raised in this stub, so a page asking for a new window opens nothing; Awesomium
        /// raises it when a page opens a new view, such as by window.open.
        /// </summary>
        public event ShowCreatedWebViewEventHandler ShowCreatedWebView;

        public WebSession WebSession { get; private set; }

        public Uri Source
        {
            get { return new Uri(_context.Active.Url); }
            set { Navigate(new DocumentRequest(new Url(value.AbsoluteUri))); }
        }

        /// <summary>Also does the work page timers and requests left since the last call (see Pump).</summary>
        public bool IsNavigating
        {
            get { Pump(); return _loading || _pending != null; }
        }

        public string HTML { get { return _context.Active.DocumentElement?.OuterHtml ?? ""; } }

        public string Title { get { return _context.Active.Title ?? ""; } }

        public Error GetLastError() { return _error; }

        public void Stop()
        {
            Interlocked.Exchange(ref _pending, null);
            Interlocked.Exchange(ref _cancel, new CancellationTokenSource()).Cancel();
        }

        public void Dispose() { _context.Dispose(); }

        public JSValue CreateGlobalJavascriptObject(string name)
        {
            JSObject o;
            lock (_globals)
                if (!_globals.TryGetValue(name, out o)) _globals[name] = o = new JSObject(this, name);
            Expose(o);
            return o;
        }

        public JSValue ExecuteJavascriptWithResult(string script)
        {
            JSValue result;
            lock (_sync)
            {
                _depth++;
                try
                {
                    var engine = Prepare(_context.Active);
                    lock (engine) result = JSValue.From(engine.Evaluate(script));
                }
                catch (JintException e)
                {
                    Uncaught(e);
                    result = new JSValue(JsValue.Undefined);
                }
                finally
                {
                    _depth--;
                    Flush();
                }
            }
            Pump();
            return result;
        }

        internal void Expose(JSObject o)
        {
            lock (_globals) o.Install(Prepare(_context.Active));
        }

        private void Navigate(DocumentRequest request)
        {
            var url = new Uri(request.Target.Href);
            lock (_sync)
            {
                _depth++;
                _loading = true;
                _error = Error.None;
                _requested.Clear();
                try
                {
                    LoadingFrame?.Invoke(this, new LoadingFrameEventArgs(url));
                    var cancel = _cancel.Token;
                    Exception failure = null;
                    try
                    {
                        if (WebCore.ResourceInterceptor?.OnFilterNavigation(new NavigationRequest(url)) == true)
                            throw new OperationCanceledException("The navigation was filtered.");
                        _own = true;
                        // Off the caller's synchronization context, so that waiting here cannot block AngleSharp.
                        Task.Run(() => _context.OpenAsync(request, cancel)).Wait();
                    }
                    catch (Exception e)
                    {
                        failure = e.GetBaseException();
                    }
                    _own = false;
                    if (failure != null) Fail(url, failure, cancel.IsCancellationRequested);
                    var document = _context.Active;
                    Prepare(document);
                    AddressChanged?.Invoke(this, new UrlEventArgs(Source));
                    if (failure == null) LoadResources(document, cancel);
                    Flush();
                    DocumentReady?.Invoke(this, new DocumentReadyEventArgs(Source, DocumentReadyState.Ready, new JSValue(JsBoolean.True)));
                    if (failure == null) LoadingFrameComplete?.Invoke(this, new FrameEventArgs(Source));
                }
                finally
                {
                    _loading = false;
                    _depth--;
                    Flush();
                }
            }
            Pump();
        }

        /// <summary>Reports a main page that could not be fetched and shows an error page in its place, as a browser does.</summary>
        private void Fail(Uri url, Exception failure, bool aborted)
        {
            var code = aborted || failure is OperationCanceledException && !(failure is TaskCanceledException) ? NetError.ABORTED
                : failure is TaskCanceledException ? NetError.TIMED_OUT
                : failure is AuthenticationException ? NetError.CERT_INVALID
                : failure is System.Net.WebException || failure is System.Net.Sockets.SocketException || failure is System.Net.Http.HttpRequestException ? NetError.CONNECTION_FAILED
                : NetError.FAILED;
            _error = code == NetError.TIMED_OUT ? Error.TimedOut : code == NetError.CONNECTION_FAILED ? Error.ConnectionGone : Error.Generic;
            if (code == NetError.CERT_INVALID) CertificateError?.Invoke(this, new CertificateErrorEventArgs(url, failure.Message));
            LoadingFrameFailed?.Invoke(this, new LoadingFrameFailedEventArgs(url, code));
            var text = System.Net.WebUtility.HtmlEncode(url.AbsoluteUri + " could not be loaded: " + failure.Message);
            Task.Run(() => _context.OpenAsync(r => r.Content("<html><head><title>" + url.Host + "</title></head><body>" + text + "</body></html>").Address(url.AbsoluteUri))).Wait();
        }

        /// <summary>Requests the page's images, stylesheets, icons and frames that were not loaded with it.</summary>
        private void LoadResources(IDocument document, CancellationToken cancel)
        {
            var requester = _context.GetService<Requester>();
            var loads = document.QuerySelectorAll(ResourceSelector)
                .Select(e => new Url(new Url(document.BaseUri), e.GetAttribute(e.LocalName == "link" ? "href" : "src")))
                .Where(u => (u.Scheme == "http" || u.Scheme == "https") && _requested.TryAdd(u.Href, true))
                .Select(u => requester.RequestAsync(new Request { Address = u, Method = HttpMethod.Get, Headers = { ["Referer"] = document.Url } }, cancel))
                .ToList();
            foreach (var load in loads)
            {
                try { load.Result.Dispose(); }
                catch (AggregateException) { } // reported as a console message by the requester
            }
        }

        /// <summary>
        /// Once no other work of this view is under way: raises the console messages gathered since and carries out
        /// a navigation that page script asked for.
        /// </summary>
        private void Pump()
        {
            if (!Monitor.TryEnter(_sync)) return;
            try
            {
                if (_depth > 0) return;
                Flush();
                if (_pending == null) return;
                _loading = true;
                Navigate(Interlocked.Exchange(ref _pending, null));
            }
            finally
            {
                Monitor.Exit(_sync);
            }
        }

        /// <summary>The document's script engine, with this view's console and global objects set before its first script.</summary>
        private Engine Prepare(IDocument document)
        {
            lock (_globals)
            {
                Engine engine;
                if (_engines.TryGetValue(document, out engine)) return engine;
                engine = _js.GetOrCreateJint(document);
                _engines.Add(document, engine);
                var console = new JsObject(engine);
                foreach (var name in new[] { "log", "info", "warn", "error", "debug" })
                    console.Set(name, new ClrFunction(engine, name, (t, a) =>
                    {
                        var at = Regex.Match(engine.Advanced.StackTrace, @"at (?:.*\()?(.*?):(\d+):\d+\)?\s*$", RegexOptions.Multiline);
                        Log(string.Join(" ", a.Select(TypeConverter.ToString)), at.Success ? at.Groups[1].Value : null, at.Success ? int.Parse(at.Groups[2].Value) : 0, document);
                        return JsValue.Undefined;
                    }));
                engine.SetValue("console", console);
                foreach (var g in _globals.Values) g.Install(engine);
                return engine;
            }
        }

        /// <summary>An error no script caught, worded as Chromium's console words it ("Uncaught TypeError: ...").</summary>
        private void Uncaught(Exception e)
        {
            var js = e as JavaScriptException;
            var error = js?.Error as ObjectInstance;
            var name = error == null ? null : TypeConverter.ToString(error.Get("name")) + ": ";
            Log("Uncaught " + name + e.Message, js?.Location.SourceFile, js == null ? 0 : js.Location.Start.Line, _context.Active);
        }

        private void Log(string message, string source, int line, IDocument document = null)
        {
            if (string.IsNullOrEmpty(source) || source == "<anonymous>") source = document?.Url;
            _console.Enqueue(new ConsoleMessageEventArgs { Message = message, Source = source, LineNumber = line });
        }

        /// <summary>Raises the console messages gathered so far, on the thread that works the view.</summary>
        private void Flush()
        {
            ConsoleMessageEventArgs m;
            while (_console.TryDequeue(out m)) ConsoleMessage?.Invoke(this, m);
        }

        private sealed class AnsiCodePage : System.Text.EncodingProvider
        {
            public override System.Text.Encoding GetEncoding(int codepage) { return codepage == 0 ? System.Text.Encoding.Default : null; }
            public override System.Text.Encoding GetEncoding(string name) { return null; }
        }

        private sealed class Requester : BaseRequester
        {
            private readonly WebView _view;
            public Requester(WebView view) { _view = view; }

            public override bool SupportsProtocol(string protocol) { return protocol == "http" || protocol == "https"; }

            protected override async Task<IResponse> PerformRequestAsync(Request request, CancellationToken cancel)
            {
                _view._requested.TryAdd(request.Address.Href, true);
                try
                {
                    var response = await _view.WebSession.FetchAsync(request, cancel).ConfigureAwait(false);
                    var status = (int)response.StatusCode;
                    if (status >= 400)
                        _view.Log("Failed to load resource: the server responded with a status of " + status + " (" + Regex.Replace(response.StatusCode.ToString(), "(?<=[a-z])(?=[A-Z])", " ") + ")", request.Address.Href, 0);
                    return response;
                }
                catch (Exception e) when (!(e is OperationCanceledException))
                {
                    _view.Log("Failed to load resource: " + e.GetBaseException().Message, request.Address.Href, 0);
                    throw;
                }
            }
        }

        /// <summary>document.cookie over the session's cookie jar.</summary>
        private sealed class Jar : ICookieProvider
        {
            private readonly WebSession _session;
            public Jar(WebSession session) { _session = session; }
            public string GetCookie(Url url) { return _session.ScriptCookies(new Uri(url.Href)); }
            public void SetCookie(Url url, string value) { _session.StoreCookies(new Uri(url.Href), value); }
        }

        /// <summary>Hands the view's own navigation to AngleSharp's handler and queues one that page script starts.</summary>
        private sealed class Navigator : INavigationHandler
        {
            private readonly WebView _view;
            public Navigator(WebView view) { _view = view; }

            public bool SupportsProtocol(string protocol) { return protocol == "http" || protocol == "https"; }

            public Task<IDocument> NavigateAsync(DocumentRequest request, CancellationToken cancel)
            {
                if (_view._own)
                {
                    _view._own = false;
                    return _view._context.GetServices<INavigationHandler>().First(h => h != this && h.SupportsProtocol(request.Target.Scheme)).NavigateAsync(request, cancel);
                }
                Interlocked.Exchange(ref _view._pending, request);
                return Task.FromResult<IDocument>(null);
            }
        }

        /// <summary>Prepares the document's engine before AngleSharp.Js runs the document's first script.</summary>
        private sealed class Scripts : IScriptingService
        {
            private readonly WebView _view;
            public Scripts(WebView view) { _view = view; }

            public bool SupportsType(string mimeType) { return ((IScriptingService)_view._js).SupportsType(mimeType); }

            public Task EvaluateScriptAsync(IResponse response, ScriptOptions options, CancellationToken cancel)
            {
                _view.Prepare(options.Document);
                return _view._js.EvaluateScriptAsync(response, options, cancel);
            }
        }
    }
}
