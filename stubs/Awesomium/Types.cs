// Stand-in for Awesomium.NET 1.7 (Awesomium.Core): a plain offscreen browser built on AngleSharp, not the real engine.
using System;
using System.IO;
using System.Linq;
using Jint;
using Jint.Native;
using Jint.Native.Object;
using Jint.Runtime;

namespace Awesomium.Core
{
    public enum DocumentReadyState { Ready }
    public enum NetError { FAILED, ABORTED, CONNECTION_FAILED, TIMED_OUT, CERT_INVALID }
    public enum Error { None, ConnectionGone, TimedOut, Generic }
    public enum EventHandling { Default, Modal, Handled }

    public class WebViewEventArgs : EventArgs { }

    public class UrlEventArgs : EventArgs
    {
        public UrlEventArgs(Uri url) { Url = url; }
        public Uri Url { get; private set; }
    }

    public class FrameEventArgs : UrlEventArgs
    {
        public FrameEventArgs(Uri url) : base(url) { }
        /// <summary>
        /// Always true in this stub, so every frame counts as the main one; Awesomium reports false
        /// for a frame inside the page.
        /// </summary>
        public bool IsMainFrame { get { return true; } }
    }

    public class LoadingFrameEventArgs : FrameEventArgs
    {
        public LoadingFrameEventArgs(Uri url) : base(url) { }
    }

    public class LoadingFrameFailedEventArgs : FrameEventArgs
    {
        public LoadingFrameFailedEventArgs(Uri url, NetError code) : base(url) { ErrorCode = code; }
        public NetError ErrorCode { get; private set; }
    }

    public class DocumentReadyEventArgs : UrlEventArgs
    {
        public DocumentReadyEventArgs(Uri url, DocumentReadyState state, JSValue environment) : base(url) { ReadyState = state; Environment = environment; }
        public DocumentReadyState ReadyState { get; private set; }
        /// <summary>True once the document's script environment exists.</summary>
        public JSValue Environment { get; private set; }
    }

    public class ConsoleMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
        public string Source { get; set; }
        public int LineNumber { get; set; }
    }

    public class CertificateErrorEventArgs : UrlEventArgs
    {
        public CertificateErrorEventArgs(Uri url, string eventName) : base(url) { EventName = eventName; }
        public string EventName { get; private set; }
    }

    public class JavascriptRequestEventArgs : UrlEventArgs
    {
        public JavascriptRequestEventArgs(Uri url, string request, int token) : base(url) { Request = request; RequestToken = token; }
        public string Request { get; private set; }
        public int RequestToken { get; private set; }
    }

    public class JavascriptMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
        public JSValue Result { get; set; }
    }

    public class FileDialogEventArgs : EventArgs
    {
        public string[] SelectedFiles { get; set; }
        public EventHandling Handled { get; set; }
    }

    public class ShowCreatedWebViewEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public delegate void CertificateErrorEventHandler(object sender, CertificateErrorEventArgs e);
    public delegate void JavascriptRequestEventHandler(object sender, JavascriptRequestEventArgs e);
    public delegate void JavascriptMessageEventHandler(object sender, JavascriptMessageEventArgs e);
    public delegate void ConsoleMessageEventHandler(object sender, ConsoleMessageEventArgs e);
    public delegate void UrlEventHandler(object sender, UrlEventArgs e);
    public delegate void DocumentReadyEventHandler(object sender, DocumentReadyEventArgs e);
    public delegate void ShowCreatedWebViewEventHandler(object sender, ShowCreatedWebViewEventArgs e);
    public delegate JSValue JavascriptMethodHandler(object sender, JavascriptMethodEventArgs e);

    public class JavascriptMethodEventArgs : EventArgs
    {
        public JSValue[] Arguments { get; internal set; }
    }

    /// <summary>A script value; its text is the JavaScript String() of the value, taken when it was made.</summary>
    public class JSValue
    {
        internal readonly JsValue Value;
        private readonly string _text;

        internal JSValue(JsValue value)
        {
            Value = value ?? JsValue.Undefined;
            _text = TypeConverter.ToString(Value);
        }

        internal static JSValue From(JsValue v) { return v is ObjectInstance ? new JSObject(v) : new JSValue(v); }

        public override string ToString() { return _text; }
        public static explicit operator string(JSValue v) { return v == null ? null : v._text; }
        public static explicit operator bool(JSValue v) { return v != null && TypeConverter.ToBoolean(v.Value); }
    }

    /// <summary>
    /// A script object. A global one made by WebView.CreateGlobalJavascriptObject is set as a global of
    /// every document the view loads; its bound methods call back into .NET.
    /// </summary>
    public class JSObject : JSValue
    {
        private readonly System.Collections.Generic.Dictionary<string, JavascriptMethodHandler> _methods =
            new System.Collections.Generic.Dictionary<string, JavascriptMethodHandler>();
        private readonly WebView _view;
        private readonly string _name;
        private Engine _engine;
        private JsObject _object;

        internal JSObject(JsValue v) : base(v) { }

        internal JSObject(WebView view, string name) : base(JsValue.Undefined) { _view = view; _name = name; }

        public void Bind(string name, JavascriptMethodHandler handler)
        {
            lock (_methods) _methods[name] = handler;
            _view.Expose(this);
        }

        /// <summary>Sets this object as a global of the engine (a new one after navigation) with all bound methods.</summary>
        internal void Install(Engine engine)
        {
            lock (engine) lock (_methods)
            {
                if (_engine != engine)
                {
                    _engine = engine;
                    _object = new JsObject(engine);
                    engine.SetValue(_name, _object);
                }
                foreach (var m in _methods.Keys.Where(k => !_object.HasOwnProperty(k)).ToList())
                    _object.Set(m, new Jint.Runtime.Interop.ClrFunction(engine, m, (t, a) => Call(m, a)));
            }
        }

        private JsValue Call(string method, JsValue[] args)
        {
            JavascriptMethodHandler h;
            lock (_methods) h = _methods[method];
            var r = h(_view, new JavascriptMethodEventArgs { Arguments = args.Select(From).ToArray() });
            return r == null ? JsValue.Undefined : r.Value;
        }
    }

    public class ResourceRequest
    {
        internal ResourceRequest(Uri url, string extraHeaders) { Url = url; ExtraHeaders = extraHeaders; }
        public Uri Url { get; private set; }
        /// <summary>The request headers, one "Name: value" a line.</summary>
        public string ExtraHeaders { get; private set; }
    }

    /// <summary>
    /// A response served from a local file instead of the network (when the file does not exist, the request
    /// goes to the network); disposed when the request is done.
    /// </summary>
    public class ResourceResponse : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        private ResourceResponse(string filePath) { FilePath = filePath; }
        public static ResourceResponse Create(string filePath) { return new ResourceResponse(filePath); }
        internal string FilePath { get; private set; }
        internal bool Exists { get { return File.Exists(FilePath); } }
        public bool IsDisposed { get; private set; }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsDisposed"));
        }
    }

    public class NavigationRequest
    {
        internal NavigationRequest(Uri url) { Url = url; }
        public Uri Url { get; private set; }
    }

    public interface IResourceInterceptor
    {
        /// <summary>Null lets the request go to the network.</summary>
        ResourceResponse OnRequest(ResourceRequest request);
        /// <summary>True blocks the navigation.</summary>
        bool OnFilterNavigation(NavigationRequest request);
    }
}
