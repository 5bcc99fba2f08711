/*
 * Wraps one Awesomium web view as a page that can be read, scripted and waited on until it
 * settles. WaitForActions attaches view event handlers and then blocks in one-second steps.
 * Meanwhile a background task polls until there is no navigation, no counted XMLHttpRequest and no
 * recent DOM mutation. A Ready document event or the end of that polling releases the wait through
 * the shared _actionsWaiter. The getters and ExecuteJs read the view inside the IoC-resolved UI
 * adapter's Invoke, and TargetUrl follows address changes during a wait.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Awesomium.Core;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Common;
using BRIBERIO.Extensions;
using BRIBERIO.Ioc;
using BRIBERIO.Tools.Web;
using BRIBERIO.Utils.Extensions;
using BRIBERIO.Utils.Nlog;
using UrlEventArgs = Awesomium.Core.UrlEventArgs;

namespace BRIBERIO.Chromium
{
    public class AwesomiumWebPage : IWebPage
    {
        /// <summary>
        /// Set either by a Ready DocumentReady event or by the polling task, and replaced on each
        /// WaitForActions call, so the handler sets the waiter of the call in progress.
        /// </summary>
        private AutoResetEvent _actionsWaiter = new AutoResetEvent(false);
        private IWebView _wc;
        private readonly IBrowserAdapter _browserAdapter;
         private bool mainFrameIsLoaded = false;

        /// <summary>
        /// Filled by waitForPageActions with the request listener's log when a wait settles;
        /// entries are appended, not replaced.
        /// </summary>
        public ObservableCollection<RequestsLogMessage> Requests { get; set; }

        /// <summary>
        /// Blocks the calling thread until the page settles or the timeout passes; each second
        /// without a signal also calls ProvideStateAction so the state machine can act.
        /// </summary>
        public void WaitForActions(IStateMachine stateMachine)
        {
            try
            {
                LogsManager.SessionLog("wait for action", TargetUrl);

                // Handlers are added on every call and removed again when it ends.
                _wc.ProcessCreated += WcOnProcessCreated;
                mainFrameIsLoaded = false;
                _browserAdapter.ProcessingStart();
                // A fresh waiter before subscribing to DocumentReady, so that a ready signal raised
                // during this call is not lost, and a polling task left from an earlier call sets only
                // its own waiter.
                var waiter = _actionsWaiter = new AutoResetEvent(false);
                _wc.DocumentReady += WcOnDocumentReady;
                _wc.AddressChanged +=WcOnAddressChanged;
                
                _wc.JavascriptRequest += WcOnJavascriptRequest;

                var repeats = 60;
                // The delegate is async, so StartNew returns a wrapping task; nothing awaits it,
                // and the background loop only signals this call's waiter when it finishes.
                Task.Factory.StartNew(async () =>
                {
                    await waitForPageActions(stateMachine);
                    waiter.Set();
                });

                // repeats is compared before it is decremented, so timeouts pass at 60, 59 … 0 and
                // the throw comes when -1 is seen: 62 one-second waits, about 62 seconds in all.
                while (!_actionsWaiter.WaitOne(1000))
                {
                    if (repeats-- < 0)
                    {
                        throw new TimeoutException("Action waiting timeout");
                    }
                    stateMachine.ProvideStateAction();
                }               
            }
            catch (OperationCanceledException)
            {
                // Cancellation is passed on to the caller; every other exception is logged, and
                // all but the timeout end the method as if waiting had finished.
                throw;
            }
            catch (Exception e)
            {
                LogsManager.SessionLog("wait for action error", TargetUrl);
                LogsManager.E<AwesomiumWebPage>("wait for action error",e);                
                if (e is TimeoutException) throw;
            }
            finally
            {
                // Runs however the call ends, including timeout and cancellation, so no handler
                // stays attached past the call and ProcessingEnd follows ProcessingStart.
                _wc.ProcessCreated -= WcOnProcessCreated;
                _wc.DocumentReady -= WcOnDocumentReady;
                _wc.AddressChanged -= WcOnAddressChanged;
                _wc.JavascriptRequest -= WcOnJavascriptRequest;
                _browserAdapter.ProcessingEnd();
            }
        }

        /// <summary>
        /// Each pass lets the state machine act, sleeps a second and awaits the request listener,
        /// stopping only when the view is neither navigating nor mutating; it has no limit of its
        /// own, and only the caller's timeout bounds how long it is waited on.
        /// </summary>
        private async Task waitForPageActions(IStateMachine stateMachine)
        {
                var uiAdapter = IocCore.Instance.Resolve<IUiAdapter>();
                var requestListener = IocCore.Instance.Resolve<AbstractRequestListener>();

                while (true)
                {
                    stateMachine.ProvideStateAction();
                    Thread.Sleep(1000);
                    await requestListener.Wait(stateMachine);
                    if (!navigating(uiAdapter) && !mutating())
                        break;
                }
                Requests.AddRange(requestListener.RequestsLog);
                LogsManager.SessionLog("navigation/ajax/mutation is finished", TargetUrl);
        }

        /// <summary>
        /// Pending XMLHttpRequests counted by Interceptor also count as navigating, so AJAX
        /// activity keeps the wait going.
        /// </summary>
        private bool navigating(IUiAdapter invoker)
        {
            bool isNavigating = true;
            invoker.Invoke(() =>
            {
                isNavigating = _wc.IsNavigating || Interceptor.RequestsCount > 0; 
            });
            return isNavigating;
        }

        /// <summary>
        /// A missing inlined API counts as still mutating, so polling goes on until one is set.
        /// Otherwise a stamp within 600 units of now counts: stamp 1000 and now 1500 give 1500 &lt;
        /// 1600, still mutating; now 1700 is not.
        /// </summary>
        private bool mutating()
        {
            
            if (_browserAdapter.InlinedApi == null) return true;
            var now = DateTime.Now.ToMutationTimeStamp();
            var allowedMutation = _browserAdapter.InlinedApi.MutationTimeStamp + 600;
            return now < allowedMutation;
        }

        private void WcOnProcessCreated(object sender, WebViewEventArgs webViewEventArgs) { }

        private void WcOnJavascriptRequest(object sender, JavascriptRequestEventArgs javascriptRequestEventArgs) { }


        private void WcOnAddressChanged(object sender, UrlEventArgs urlEventArgs)
        {
            TargetUrl = urlEventArgs.Url.AbsoluteUri;
        }

        private void WcOnDocumentReady(object sender, DocumentReadyEventArgs documentReadyEventArgs)
        {
            // Earlier ready states are ignored; Ready can release the wait before the background
            // polling has finished.
            if (!DocumentReadyState.Ready.Equals(documentReadyEventArgs.ReadyState)) return;
            
            _actionsWaiter.Set();
        }

        public AwesomiumWebPage(IWebView wc, IBrowserAdapter browserAdapter, string targetUrl)
        {
            _wc = wc;
            _browserAdapter = browserAdapter;
            TargetUrl = targetUrl;
            Requests = new ObservableCollection<RequestsLogMessage>();
        }

        public string TargetUrl { get; set; }

        public string GetHtml()
        {
           
            string result = "";
            var uiadapter = IocCore.Instance.Resolve<IUiAdapter>();
            uiadapter.Invoke(() =>
            {
                result = _wc.HTML;
            });
            return result;
            
        }

        public string ExecuteJs(string js)
        {
          
            string result = "";
            var uiadapter = IocCore.Instance.Resolve<IUiAdapter>();
            uiadapter.Invoke(() =>
            {
                result = (string)_wc.ExecuteJavascriptWithResult(js);
            });
            return result;            
                
            
        }

        public string GetTitle()
        {
          
            string result = "";
            var uiadapter = IocCore.Instance.Resolve<IUiAdapter>();
            uiadapter.Invoke(() =>
            {
                result = _wc.Title;
            });
            return result;
            
        }

        public string GetUrl()
        {          
            string result = "";
            var uiadapter = IocCore.Instance.Resolve<IUiAdapter>();
            uiadapter.Invoke(() =>
            {
                // Source is the view's current address, which can differ from TargetUrl when no
                // AddressChanged arrived during a wait.
                result = _wc.Source.AbsoluteUri;
            });
            return result;
        }
       
        public IBrowserAdapter GetBrowserAdapter()
        {
            return _browserAdapter;
        }
    }
}
