/*
 * Provides Awesomium-backed browsers for the validation tool. The inlined bridge shows a visible
 * WebControl that loads a local API page, and the offscreen bridge runs a hidden 1024x768 WebView
 * whose captured requests are written into a text box. Both bridges use the one static
 * AwesomiumWebSession. BrowserAdapter wraps the IWebView and turns its events into ComponentState
 * messages and UrlEventArgs callbacks. GetWebPage resets a load signal, navigates on the UI thread
 * and waits until DocumentReady reports Complete, then builds an IWebPage together with the
 * request log.
 */
using Awesomium.Core;
using Awesomium.Windows.Controls;
using MahApps.Metro.Controls;
using SitesValidationTool.PresentationRealisations;
using SitesValidationTool.UI.Views;
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Abstractions.WebAbstractions;
using BRIBERIO.Abstractions;
using BRIBERIO.IOC;
using BRIBERIO.Model;
using BRIBERIO.Model.Validators;
using BRIBERIO.MVVM;
using BRIBERIO.Tools.Web;
using BRIBERIO.Utils;
using BRIBERIO.Utils.Nlog;
using IUiAdapter = BRIBERIO.Abstractions.UIAbstractions.IUiAdapter;
using IWebPage = BRIBERIO.Abstractions.APIAbstraction.IWebPage;
using IWebSessionAdapter = BRIBERIO.Abstractions.WebAbstractions.IWebSessionAdapter;
using UrlEventArgs = BRIBERIO.Tools.Web.UrlEventArgs;

namespace SitesValidationTool.PresentationRealisations
{
    /// <summary>
    /// Creates a visible WebControl, hands it to the view and wraps it in a BrowserAdapter.
    /// </summary>
    public class AwesomiumInlinedBridge : IBrowserBridge
    {
        public IBrowserAdapter GetAdapter(IBrowserView browserView)
        {
            var webControl = new WebControl();
                
            webControl.Background = System.Windows.Media.Brushes.Transparent;
            // BrowserAdapter.Dispose disposes the control, so disposing the adapter also removes
            // the control from the view.
            webControl.Disposed += (s, a) => browserView.RemoveBrowserInstance();


            webControl.Source = FileUriResolver.GetUri("API/index.html");
            // Using the shared session means that cookies and cache set through
            // AwesomiumWebSession apply to this control. If Instance is not an
            // AwesomiumWebSession, the "as" cast gives null and reading WebSession throws a
            // NullReferenceException.
            webControl.WebSession = (AwesomiumWebSession.Instance as AwesomiumWebSession).WebSession;

            browserView.SetBrowserInstance(webControl);

            return new BrowserAdapter(webControl);
        }
    }

    public class AwesomiumOffscreenBridge : IBrowserBridge
    {
        /// <summary>
        /// Resolved once, when the bridge is constructed, and used to get onto the UI thread.
        /// </summary>
        private IUiAdapter invoker = IocCore.Instance.Resolve<IUiAdapter>();

        public IBrowserAdapter GetAdapter(IBrowserView browserView)
        {
            var webSession = (AwesomiumWebSession.Instance as AwesomiumWebSession).WebSession;

            // The offscreen view is never shown. The view gets a read-only request log instead.
            WebView webView = WebCore.CreateWebView(1024, 768, webSession, WebViewType.Offscreen);
            
            var textbox = new System.Windows.Controls.RichTextBox();
            textbox.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
            browserView.SetBrowserInstance(textbox);

            var adapter = new BrowserAdapter(webView);
            // The append goes through the UI adapter because a WPF RichTextBox may only be touched
            // on the thread that owns it. Each request URL gets its own line, and the box scrolls
            // to the newest one.
            adapter.OnRequest += (sender, args) => invoker.Invoke(() =>
            {
                textbox.AppendText("Request : " + args.Url + Environment.NewLine);
                textbox.ScrollToEnd();
            });

            return adapter;
        }
    }

    /// <summary>
    /// Exposes an Awesomium JSObject through IGlobalObjectAdapter so that callers can bind
    /// parameterless .NET actions to JavaScript method names.
    /// </summary>
    class AwesomiumGlobalJsObject : IGlobalObjectAdapter
    {
        private readonly JSObject _jsObject;

        public AwesomiumGlobalJsObject(JSObject jsObject)
        {
            _jsObject = jsObject;
        }

        public void Bind(string name, Action action)
        {
            // The handler ignores the JavaScript arguments and returns null, so only the side
            // effect of the action matters.
            _jsObject.Bind(name, (s, a) =>
            {
                action();
                return null;
            });
        }
    }

    class AwesomiumInlinedApi : AbstractInlinedApi
    {
        public override void Reset()
        {
            // Delegates to BrowserAdapter.Reset, which clears any pending page-load signal.
            base.BrowserAdapter.Reset();
        }
    }

    class AwesomiumWebSession : BindableBase, IWebSessionAdapter
    {
        private WebSession _webSession;

        public static IWebSessionAdapter Instance { get; set; }

        /// <summary>
        /// Runs once, before Instance is first read. It creates a single session whose proxy comes
        /// from FiddlerRequestsListener.Proxy, so that the request listener can see the traffic.
        /// </summary>
        static AwesomiumWebSession()
        {
            var session = WebCore.CreateWebSession(new WebPreferences
            {
                ProxyConfig = FiddlerRequestsListener.Proxy,
                WebSecurity = true
            });

            // The session is passed as a constructor argument to whatever IWebSessionAdapter the
            // container resolves.
            Instance = IocCore.Instance.Resolve<IWebSessionAdapter>(new object[] { session });
        }

        public WebSession WebSession
        {
            get { return _webSession; }
            set { SetProperty(ref _webSession, value); }
        }

        private string _proxy;
        public string Proxy
        {
            get { return _proxy; }
            private set { _proxy = value; }
        }

        public AwesomiumWebSession(WebSession webSession)
        {
            WebSession = webSession;
            // Captured once here. Later changes to the session's preferences are not reflected in
            // Proxy.
            Proxy = webSession.Preferences.ProxyConfig;
        }

        public void Clear()
        {
            WebSession.ClearCookies();
            WebSession.ClearCache();
        }

        public void SetCookie(Site site, System.Net.Cookie cookie)
        {
            // Site.Domain must be an absolute URI, or the Uri constructor throws. The cookie text
            // is sent alone, and the URI gives its domain.
            WebSession.SetCookie(new Uri(site.Domain),
                cookie.ToString(), true, true);
        }
    }

    /// <summary>
    /// Adapts Awesomium's WedControl to BrowserAdapt
    /// </summary>
    public class BrowserAdapter : IBrowserAdapter, IDisposable
    {
        AbstractInlinedApi _abstractInlinedApi;
        BrowserView _browserView;
        IWebView _webControl;
        bool _processing;

        /// <summary>
        /// GetWebPage replaces this object at the start of each load. Before the first load it is
        /// whatever a caller set, and the event handlers below write into it.
        /// </summary>
        public ComponentState ComponentState { get; set; }

        /// <summary>
        /// These are delegate properties, not events. A single assignment replaces the earlier
        /// subscriber, so each one is null-checked before it is raised.
        /// </summary>
        public EventHandler<UrlEventArgs> AddressChanged { get; set; }
        public EventHandler<UrlEventArgs> OnRequest { get; set; }
        public EventHandler<UrlEventArgs> OnProcessingStart { get; set; }
        public EventHandler<UrlEventArgs> OnProcessingEnd { get; set; }

        //Waits till the DOMReady state occurs.
        private AutoResetEvent _loadPageWaiter = new AutoResetEvent(false);

        /// <summary>
        /// Handlers are attached right away, so events that fire before the first GetWebPage are
        /// already handled.
        /// </summary>
        public BrowserAdapter(IWebView webControl)
        {
            _webControl = webControl;
            _abstractInlinedApi = IocCore.Instance.Resolve<AbstractInlinedApi>();
            RegisterEvents();
        }

        private void RegisterEvents()
        {
            // Each WebControlOn... method builds and returns a new lambda, and that lambda is what
            // gets attached.
            _webControl.CertificateError += WebControlOnCertificateError();
            _webControl.JavascriptRequest += WebControlOnJavascriptRequest();
            _webControl.JavascriptMessage += WebControlOnJavascriptMessage();
            _webControl.ConsoleMessage += WebControlOnConsoleMessage();
            _webControl.AddressChanged += WebControlOnAddressChanged();
            _webControl.DocumentReady += WebControlOnDocumentReady();
            // The loading-frame handlers are ordinary methods that only write to the console.
            _webControl.LoadingFrame += WebControlOnLoadingFrame;
            _webControl.LoadingFrameComplete += WebControlOnLoadingFrameComplete;
            _webControl.LoadingFrameFailed += WebControlOnLoadingFrameFailed;
        }

        private void WebControlOnLoadingFrameFailed(object sender, LoadingFrameFailedEventArgs e)
        {
            Console.WriteLine(e.Url);
        }

        private void WebControlOnLoadingFrameComplete(object sender, FrameEventArgs frameEventArgs)
        {
            // Reads the view's last error after each frame completes and writes it out, even when
            // it is Error.None.
            var error = _webControl.GetLastError();
            Console.Write("Errors: " + error);
            Console.WriteLine(frameEventArgs.Url);
        }

        private void WebControlOnLoadingFrame(object sender, LoadingFrameEventArgs loadingFrameEventArgs)
        {
            Console.WriteLine(loadingFrameEventArgs.Url);
        }

        private void UnregisterEvents()
        {
            _webControl.CertificateError -= WebControlOnCertificateError();
            _webControl.JavascriptRequest -= WebControlOnJavascriptRequest();
            _webControl.JavascriptMessage -= WebControlOnJavascriptMessage();
            _webControl.ConsoleMessage -= WebControlOnConsoleMessage();
            _webControl.AddressChanged -= WebControlOnAddressChanged();
            _webControl.DocumentReady -= WebControlOnDocumentReady();
        }

        private CertificateErrorEventHandler WebControlOnCertificateError()
        {
            return (s, a) =>
            {
                var str = new StringBuilder(a.EventName)
                    .Append(" on ")
                    .Append(a.Url.AbsoluteUri)
                    .ToString();
                this.ComponentState.Errors.Add(new ComponentMessage { Message = str });
            };
        }

        private JavascriptRequestEventHandler WebControlOnJavascriptRequest()
        {
            return (s, a) =>
            {
                // Logged in the form "request with token: N to url".
                var str = new StringBuilder(a.Request.ToString())
                    .Append(" with token: ").Append(a.RequestToken.ToString())
                    .Append(" to ").Append(a.Url)
                    .ToString();
                this.ComponentState.Logs.Add(new ComponentMessage { Message = str });
            };
        }

        private JavascriptMessageEventHandler WebControlOnJavascriptMessage()
        {
            return (s, a) =>
            {
                var str = new StringBuilder(a.Message).Append(" with result: ").Append(a.Result.ToString())
                    .ToString();
                this.ComponentState.Logs.Add(new ComponentMessage { Message = str });
            };
        }

        private ConsoleMessageEventHandler WebControlOnConsoleMessage()
        {
            return (s, a) => {
                var str = new StringBuilder(a.Message)
                    .Append(" @ ").Append(a.Source)
                    .Append(" in line #").Append(a.LineNumber)
                    .ToString();
                this.ComponentState.Warnings.Add(new ComponentMessage { Message = str });
            };
        }

        private UrlEventHandler WebControlOnAddressChanged()
        {
            return (s, a) => {
                var newUri = a.Url;
                // The Awesomium Uri is turned into a string before AddressChanged is raised.
                OnAddressChanged(newUri.ToString());
            };
        }

        private void OnAddressChanged(string newAddress)
        {
            if (AddressChanged != null)
            {
                AddressChanged(this, new UrlEventArgs() { Url = newAddress });
            }
        }

        private DocumentReadyEventHandler WebControlOnDocumentReady()
        {
            return (s, a) =>
            {
                // Only the Complete state signals the waiter. Any other ready state is ignored, so
                // GetWebPage keeps waiting.
                if (isLoaded(a.ReadyState))
                {
                    _loadPageWaiter.Set();
                }
            };
        }

        private bool isLoaded(DocumentReadyState state)
        {
            return state == DocumentReadyState.Complete;
        }


        public void Stop()
        {
            tryToStopBrowser();
        }

        /// <summary>
        /// Navigates to the uri, blocks until the document is complete and returns the page built
        /// from the loaded view, with the requests captured during the load.
        /// </summary>
        public async Task<IWebPage> GetWebPage(Uri uri, IStateMachine stateMachine)
        {
            try
            {
                // Start is raised before any work, and the finally block guarantees that
                // ProcessingEnd is raised even when loading throws.
                this.ProcessingStart();
                
                this.ComponentState = new ComponentState();

                // A new listener is created for each load and disposed once the page is built or
                // an exception leaves the block.
                using (var fiddlerListener = this.getListener())
                {
                    //Start navigating
                    this.Reset();

                    var invoker = IocCore.Instance.Resolve<IUiAdapter>();
                    // The view must be changed on the UI thread, so Source is set through the UI
                    // adapter.
                    invoker.Invoke(() => _webControl.Source = uri);
                   
                    //Waiting for DOMReady
                    await Task.Factory.StartNew(async () =>
                    {
                        // Waits in one-second slices and calls ProvideStateAction after each
                        // timeout, so a load that takes 3.5 s makes three calls. The loop ends
                        // only when the waiter is signalled.
                        while (!_loadPageWaiter.WaitOne(1000))
                        {
                            stateMachine.ProvideStateAction();
                        }
                    });
                    
                    // Throws a WebException named after the error when the view's last error is
                    // not Error.None.
                    invoker.Invoke(this.ThrowOnLastError);
                    var webPage = new WebPageFactory(_webControl, this)
                        .GetPage(uri.AbsoluteUri);
                    // Attaches every URL the listener logged during this load.
                    webPage.Requests = fiddlerListener.RequestsLog;

                    return webPage;
                }
            }
            finally
            {
                this.ProcessingEnd();
            }
        }

        public void Reset()
        {
            _loadPageWaiter.Reset();
        }

        private AbstractRequestListener getListener()
        {
            var listener = new FiddlerRequestsListener();

            // Each request URL the listener reports is raised as OnRequest with that URL.
            listener.WithCallback(s =>
            {
                if (OnRequest != null)
                {
                    OnRequest(this, new UrlEventArgs { Url = s });
                }
            });

            return listener;
        }

        public void ProcessingEnd()
        {
            if (OnProcessingEnd != null)
            {
                OnProcessingEnd(this, new UrlEventArgs());
            }
        }

        public void ProcessingStart()
        {
            if (OnProcessingStart != null)
            {
                OnProcessingStart(this, new UrlEventArgs());
            }
        }

        private void tryToStopBrowser()
        {
            try
            {
                var invoker = IocCore.Instance.Resolve<IUiAdapter>();
                // Stopping happens on the UI thread. Any failure is logged under BrowserAdapter
                // and not rethrown.
                invoker.Invoke(() => _webControl.Stop());
            }
            catch (Exception exc)
            {
                LogsManager.E<BrowserAdapter>("browser stopping error", exc);
            }
        }

        public IGlobalObjectAdapter CreateGlobalJavascriptObject(string briberioInlinedProxy)
        {
            // The result is cast to JSObject, which throws InvalidCastException if the view
            // returns anything else.
            return new AwesomiumGlobalJsObject((JSObject)_webControl.CreateGlobalJavascriptObject(briberioInlinedProxy));
        }

        public void ClearSession()
        {
            _webControl.WebSession.ClearCache();
            _webControl.WebSession.ClearCookies();
        }

        /// <summary>
        /// Cache and cookies are cleared and handlers detached before the view is disposed.
        /// Disposing the view also raises Disposed, which the inlined bridge uses to remove the
        /// control from its view.
        /// </summary>
        public void Dispose()
        {
            ClearSession();
            UnregisterEvents();
            _webControl.Dispose();
        }

        private void ThrowOnLastError()
        {
            var error = _webControl.GetLastError();
            if (error != Error.None)
            {
                throw new WebException(error.ToString());
            }
        }
    }
}
