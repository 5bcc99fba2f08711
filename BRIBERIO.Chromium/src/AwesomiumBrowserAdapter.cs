/*
 * Wraps an Awesomium web view so a caller can load a URL and get back a page object built from the
 * rendered DOM. The constructor hooks the view's events: certificate, JavaScript and console
 * events are recorded in ComponentState, address changes go to AddressChanged, and a DocumentReady
 * in the Ready state releases _loadPageWaiter and, for pages other than about:blank, injects the
 * inlined API and reads document.cookie. GetWebPage waits for any running navigation to end,
 * resets the waiter, sets the source, then waits on the waiter while polling the state machine.
 * Reads and writes of the view in that path go through the resolved UI adapter's Invoke.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Awesomium.Core;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.API;
using BRIBERIO.Common;
using BRIBERIO.Common.Configuration;
using BRIBERIO.Ioc;
using BRIBERIO.Tools.Web;
using BRIBERIO.Utils;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.ViewModel;
using UrlEventArgs = BRIBERIO.Common.UrlEventArgs;

namespace BRIBERIO.Chromium
{
    public class AwesomiumBrowserAdapter : IBrowserAdapter, IDisposable
    {
        /// <summary>
        /// Set by the DocumentReady handler and waited on by GetWebPage; as an AutoResetEvent, each
        /// Set releases one WaitOne and then returns to unsignalled.
        /// </summary>
        private readonly AutoResetEvent _loadPageWaiter = new AutoResetEvent(false);
        private IBrowserView _browserView;
        private IWebView _webControl;
        private bool _processing = false;
        private IComponentState _componentState;

        /// <summary>
        /// Runs once per process before the type is first used, so one Interceptor is installed
        /// process-wide in WebCore, shared by every adapter.
        /// </summary>
        static AwesomiumBrowserAdapter()
        {
            WebCore.ResourceInterceptor = new Interceptor();
        }

        public AwesomiumBrowserAdapter(IWebView webControl)
        {
            _webControl = webControl;
            RegisterEvents();            
        }

        /// <summary>
        /// Lists the files in the directory last stored by the inlined API's UploadFiles. An empty
        /// directory string, which UploadFiles stores when given no arguments, makes
        /// Directory.GetFiles throw.
        /// </summary>
        public string[] SelectFiles()
        {
            return Directory.GetFiles(InlinedApi.CurrentFilesDirectory);
        }

        public AbstractInlinedApi InlinedApi { get; set; }

        public IComponentState ComponentState
        {
            // Created lazily, so reading it never returns null unless null was assigned.
            get { return _componentState ?? (_componentState = new ComponentState()); }
            set { _componentState = value; }
        }

        public EventHandler<UrlEventArgs> AddressChanged { get; set; }
        public EventHandler<UrlEventArgs> OnRequest { get; set; }

        public EventHandler<UrlEventArgs> OnProcessingStart { get; set; }

        public EventHandler<UrlEventArgs> OnProcessingEnd { get; set; }

        /// <summary>
        /// Static, so it holds the document.cookie string from the latest injection in any adapter
        /// instance.
        /// </summary>
        public static string Cookie { get; private set; }

        /// <summary>
        /// Creates the global object on the UI thread and wraps it; js is returned only if Invoke
        /// has run the delegate by the time it returns.
        /// </summary>
        public IGlobalObjectAdapter CreateGlobalJavascriptObject(string briberioInlinedProxy)
        {
            var ui = IocCore.Instance.Resolve<IUiAdapter>();
            AwesomiumGlobalJsObject js = null;
            ui.Invoke(() => 
                { js = new AwesomiumGlobalJsObject((JSObject) _webControl.CreateGlobalJavascriptObject(briberioInlinedProxy)); }
            );   
            return js;
        }

        private void RegisterEvents()
        {
            _webControl.CertificateError += WebControlOnCertificateError();
            _webControl.JavascriptRequest += WebControlOnJavascriptRequest();
            _webControl.JavascriptMessage += WebControlOnJavascriptMessage();
            _webControl.ConsoleMessage += WebControlOnConsoleMessage();
            _webControl.AddressChanged += WebControlOnAddressChanged();
            _webControl.DocumentReady += WebControlOnDocumentReady();
            _webControl.LoadingFrame += WebControlOnLoadingFrame;
            _webControl.LoadingFrameComplete += WebControlOnLoadingFrameComplete;
            _webControl.LoadingFrameFailed += WebControlOnLoadingFrameFailed;
            _webControl.SelectLocalFiles += WebControlOnSelectLocalFiles;
        }

        /// <summary>
        /// Answers the page's file picker with the upload directory's files instead of a dialog; if
        /// listing fails, the event stays unhandled and the error is only logged.
        /// </summary>
        private void WebControlOnSelectLocalFiles(object sender, FileDialogEventArgs a)
        {
            try
            {
                a.SelectedFiles = SelectFiles();
                a.Handled = EventHandling.Handled;
            }
            catch (Exception e)
            {
                LogsManager.E<AwesomiumBrowserAdapter>("select files error", e);
            }
        }

        /// <summary>
        /// Aborted main-frame loads also go to the session log; every failure is logged at info
        /// level.
        /// </summary>
        private void WebControlOnLoadingFrameFailed(object sender, LoadingFrameFailedEventArgs e)
        {
            if (e.IsMainFrame && e.ErrorCode == NetError.ABORTED)
            {
                LogsManager.SessionLog("aborted", e.Url.AbsoluteUri);
            }
            LogsManager.I<AwesomiumBrowserAdapter>("frame loading is failed: " + e.Url.AbsoluteUri);
        }

        /// <summary>
        /// Logs the view's last error on each completed frame, including when it is Error.None.
        /// </summary>
        private void WebControlOnLoadingFrameComplete(object sender, FrameEventArgs frameEventArgs)
        {
            Error e = _webControl.GetLastError();
            LogsManager.I<AwesomiumBrowserAdapter>("Errors: " + e);
        }

        private void WebControlOnLoadingFrame(object sender, LoadingFrameEventArgs loadingFrameEventArgs)
        {
            LogsManager.I<AwesomiumBrowserAdapter>("loading frame: " + loadingFrameEventArgs.Url);
        }

        private void UnregisterEvents()
        {
            _webControl.CertificateError -= WebControlOnCertificateError();
            _webControl.JavascriptRequest -= WebControlOnJavascriptRequest();
            _webControl.JavascriptMessage -= WebControlOnJavascriptMessage();
            _webControl.ConsoleMessage -= WebControlOnConsoleMessage();
            _webControl.AddressChanged -= WebControlOnAddressChanged();
            _webControl.DocumentReady -= WebControlOnDocumentReady();
            _webControl.LoadingFrame -= WebControlOnLoadingFrame;
            _webControl.LoadingFrameComplete -= WebControlOnLoadingFrameComplete;
            _webControl.LoadingFrameFailed -= WebControlOnLoadingFrameFailed;
        }

        /// <summary>
        /// Formats certificate errors as the event name, " on ", and the URL, and records them as
        /// component errors.
        /// </summary>
        private CertificateErrorEventHandler WebControlOnCertificateError()
        {
            return (s, a) =>
            {
                string message = new StringBuilder(a.EventName).Append(" on ")
                    .Append(a.Url.AbsoluteUri).ToString();
                ComponentState.Errors.Add(new ComponentMessage { Message = message });
            };
        }

        private JavascriptRequestEventHandler WebControlOnJavascriptRequest()
        {
            return (s, a) =>
            {
                string message = new StringBuilder(a.Request.ToString()).Append(" with token: ")
                    .Append(a.RequestToken.ToString()).Append(" to ")
                    .Append(a.Url).ToString();
                ComponentState.Logs.Add(new ComponentMessage { Message = message });
            };
        }

        private JavascriptMessageEventHandler WebControlOnJavascriptMessage()
        {
            return (s, a) =>
            {
                string message = new StringBuilder(a.Message).Append(" with result: " + a.Result.ToString()).ToString();
                ComponentState.Logs.Add(new ComponentMessage{Message = message});
            };
        }

        /// <summary>
        /// Builds "text @ source in line #n"; JsErrorConfig judges this whole string, so a match
        /// anywhere in it, source included, makes it an error instead of a warning.
        /// </summary>
        private ConsoleMessageEventHandler WebControlOnConsoleMessage()
        {
            return (s, a) =>
            {
                var message = new StringBuilder(a.Message).Append(" @ ")
                    .Append(a.Source).Append(" in line #")
                    .Append(a.LineNumber).ToString();
                var cme = new ComponentMessage {Message = message};                
                if (JsErrorConfig.IsPotentialError(message))
                {                    
                    ComponentState.Errors.Add(cme);
                }
                else
                {
                    ComponentState.Warnings.Add(cme);
                }
            };
        }

        private UrlEventHandler WebControlOnAddressChanged()
        {
            return (s, a) =>
            {
                OnAddressChanged(a.Url.ToString());
            };
        }

        /// <summary>
        /// The session log entry is written only when a subscriber exists.
        /// </summary>
        private void OnAddressChanged(string newAddress)
        {
            if (AddressChanged != null)
            {
                AddressChanged(this, new UrlEventArgs {Url = newAddress});
                LogsManager.SessionLog("address changed", newAddress);
            }
        }

        private DocumentReadyEventHandler WebControlOnDocumentReady()
        {
            return (s, a) =>
            {
                // Acts only in the Ready state and only when Environment casts to true.
                if (isLoaded(a.ReadyState))
                {
                    if ((bool) a.Environment)
                    {
                        // Set before injection, so GetWebPage's wait ends for about:blank too.
                        _loadPageWaiter.Set();
                        var abs  = _webControl.Source.AbsoluteUri;
                        if (abs != "about:blank")
                        {
                            // Resolved anew for every injected page; SelectFiles reads the upload
                            // directory from whatever instance is assigned here.
                            InlinedApi = IocCore.Instance.Resolve<AbstractInlinedApi>();
                            InlinedApi.InjectApiObject(this, ElrorenPreferences.GetApiObjectName());
                            _webControl.ExecuteJavascriptWithResult(InlinedApi.GetWatchMutationScript());
                            // Captures the cookies visible to script right after injection.
                            Cookie = (string) _webControl.ExecuteJavascriptWithResult("document.cookie");
                            LogsManager.SessionLog("api is injected", abs);
                        }
                    }                    
                }
            };
        }        

        private bool isLoaded(DocumentReadyState state)
        {
            return state == DocumentReadyState.Ready;
        }

        public void Stop()
        {
            tryToStopBrowser();
        }

        public async Task<IWebPage> GetWebPage(Uri uri)
        {            
            IWebPage page = null;
            try
            {
                LogsManager.SessionLog("get page", uri.AbsoluteUri);
                // A fresh ComponentState means the messages collected by the handlers belong to
                // this load only.
                ComponentState = new ComponentState();
                var ui = IocCore.Instance.Resolve<IUiAdapter>();
                var stateMachine =  IocCore.Instance.Resolve<IStateMachine>();
                // Paired with ProcessingEnd in finally, so subscribers see the end even when
                // loading throws.
                ProcessingStart();          

                // The listener lives for the whole load; its RequestsLog is attached to the page
                // before disposal.
                using (var requestListener = getListener())
                {
                    LogsManager.SessionLog("waiting for previous navigation", uri.AbsoluteUri);
                    bool navigating = false;

                    ui.Invoke(() =>
                    {
                        navigating = _webControl.IsNavigating;
                    });
                    // Polls every 100 ms; the sleep runs on a pool thread so the awaiting context
                    // is not blocked.
                    while (navigating)
                    {
                        await Task.Factory.StartNew(() => Thread.Sleep(100));
                        ui.Invoke(() =>
                        {
                            navigating = _webControl.IsNavigating;
                        });
                    }

                    // Reset after the previous navigation and before setting the source, so a
                    // signal left by an earlier page cannot end this wait at once.
                    _loadPageWaiter.Reset();

                    LogsManager.SessionLog("set url", uri.AbsoluteUri);
                    ui.Invoke(() => _webControl.Source = uri);

                    LogsManager.SessionLog("load page", uri.AbsoluteUri);
                    // Waits in one-second slices; each second without DocumentReady gives the
                    // state machine a chance to act, and the loop continues until the event is
                    // set.
                    await Task.Factory.StartNew(() =>
                    {
                        while (!_loadPageWaiter.WaitOne(1000))
                        {
                            stateMachine.ProvideStateAction();
                        }
                    });
                    LogsManager.SessionLog("page is loaded, dom is created", uri.AbsoluteUri);
                    // Runs the content and error checks on the UI thread before the page is built.
                    ui.Invoke(ErrorCheck);

                    page = new AwesomiumWebPageFactory(_webControl, this).GetPage(uri.AbsoluteUri);
                    page.Requests = requestListener.RequestsLog;                    
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                ProcessingEnd();
            }
            return page;
        }

       
        /// <summary>
        /// Clears any pending signal, so the next load waits for a new DocumentReady.
        /// </summary>
        public void Reset()
        {
            _loadPageWaiter.Reset();
        }

        /// <summary>
        /// Each request URL the listener captures is forwarded to OnRequest when it has a
        /// subscriber.
        /// </summary>
        private AbstractRequestListener getListener()
        {
            return new FiddlerRequestsListener().WithCallback(s =>
            {
                if (OnRequest != null)
                {
                    OnRequest(this, new UrlEventArgs() {Url = s});
                }
            });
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

        /// <summary>
        /// Failure to resolve the UI adapter or to stop the view is logged and not rethrown.
        /// </summary>
        private void tryToStopBrowser()
        {
            IUiAdapter ui = null;
            try
            {
                ui = IocCore.Instance.Resolve<IUiAdapter>();
                ui.Invoke(() => _webControl.Stop());
            }
            catch (Exception e)
            {
                LogsManager.E<AwesomiumBrowserAdapter>("browser stopping error", e);
            }
        }

        /// <summary>
        /// The factory creates views on AwesomiumWebSession.Instance's session, so for those
        /// adapters this clears cache and cookies for all of them.
        /// </summary>
        public void ClearSession()
        {
            _webControl.WebSession.ClearCache();
            _webControl.WebSession.ClearCookies();
        }

        /// <summary>
        /// Clears the session, detaches the handlers and disposes the view, then deletes the temp
        /// directory for each host in Interceptor.Hosts and empties that static list.
        /// </summary>
        public void Dispose()
        {
            ClearSession();
            UnregisterEvents();
            _webControl.Dispose();
            foreach (var h in Interceptor.Hosts)
            {
                var dir = FilesSettings.TempDirectory + h;
                if (Directory.Exists(dir)) Directory.Delete(dir);
            }
            Interceptor.Hosts.Clear();
        }

        /// <summary>
        /// Throws FiddlerContentException if the HTML contains "[Fiddler]" in any letter case,
        /// otherwise a WebException with the view's last error when it is not Error.None.
        /// </summary>
        private void ErrorCheck()
        {
            if (_webControl.HTML.IndexOf("[Fiddler]", StringComparison.OrdinalIgnoreCase) > -1)
            {
                throw new FiddlerContentException();
            }
            Error e = _webControl.GetLastError();
            if (e != Error.None)
            {
                throw new WebException(e.ToString());
            }
        }
    }
}
