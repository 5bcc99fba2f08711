/*
 * WebPageFactory hands out WebPage objects that wrap one web view and its browser adapter. WebPage
 * reads the view's HTML, title, current address and script results by running each read on the UI
 * thread through a freshly resolved IUiAdapter. WaitForActions blocks until the view reports a
 * Complete ready state, attaching its handlers only for that wait. TargetUrl starts as the
 * expected URL and changes only on address changes seen during a wait.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Awesomium.Core;
using BRIBERIO.Abstractions;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Abstractions.WebAbstractions;
using BRIBERIO.Abstractions.APIAbstraction;
using BRIBERIO.IOC;
using BRIBERIO.Model;

namespace SitesValidationTool.PresentationRealisations
{
    public class WebPageFactory
    {
        private IWebView _wc;
        private readonly IBrowserAdapter _browserAdapter;

        public WebPageFactory(IWebView wc, IBrowserAdapter browserAdapter)
        {
            _wc = wc;
            _browserAdapter = browserAdapter;
        }

        /// <summary>
        /// Each call returns a new WebPage over the same view, so an older page reads whatever the
        /// view shows now, not a snapshot.
        /// </summary>
        public IWebPage GetPage(string expectedUrl)
        {
            return new WebPage(_wc, _browserAdapter, expectedUrl);
        }
    }

    public class WebPage : IWebPage
    {
        private IWebView _wc;
        private readonly IBrowserAdapter _browserAdapter;

        //Need to determinate if Document is ready to use
        private AutoResetEvent _actionsWaiter = new AutoResetEvent(false);

        /// <summary>
        /// targetUrl only seeds TargetUrl. Nothing here navigates or checks that the view is at
        /// that address.
        /// </summary>
        public WebPage(IWebView wc, IBrowserAdapter browserAdapter, string targetUrl)
        {
            _wc = wc;
            _browserAdapter = browserAdapter;
            TargetUrl = targetUrl;
            // Starts empty so Requests is not null until the caller assigns the listener's log.
            Requests = new List<RequestsLogMessage>();
        }

        public IEnumerable<RequestsLogMessage> Requests { get; set; }
        public string TargetUrl { get; set; }

        /// <summary>
        /// Blocks the calling thread and calls the state machine after each one-second timeout.
        /// Cancellation passes through unlogged, a timeout is logged and rethrown, and any other
        /// exception is logged and swallowed.
        /// </summary>
        public void WaitForActions(IStateMachine stateMachine)
        {
            try
            {
                _browserAdapter.ProcessingStart();
                // Drops a signal left by an earlier Complete so the wait covers only the next
                // load.
                _actionsWaiter.Reset();

                // Handlers are attached per call, so TargetUrl follows navigation only while a
                // wait is running.
                _wc.DocumentReady += WcOnDocumentReady;
                _wc.AddressChanged += WcOnAddressChanged;
                _wc.LoadingFrameFailed += WcOnLoadingFrameFailed;
                _wc.LoadingFrame += WcOnLoadingFrame;
                _wc.LoadingFrameComplete += WcOnLoadingFrameComplete;

                int maxAttempts = 20;
                // With WaitOne(1000) and the post-decrement check, the values compared are 20 down
                // to -1. The exception is thrown on the 22nd timeout, about 22 seconds.
                while (!_actionsWaiter.WaitOne(1000))
                {
                    if (maxAttempts-- < 0)
                    {
                        throw new TimeoutException("Action waiting timeout");
                    }

                    stateMachine.ProvideStateAction();
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exc)
            {
                BRIBERIO.Utils.Nlog.LogsManager.E<WebPage>("wait for action error", exc);
                if (exc is TimeoutException) throw;
            }
            finally
            {
                _browserAdapter.ProcessingEnd();

                // Removing the handlers here, even after a throw, keeps repeated calls from
                // stacking extra handlers on the shared view.
                _wc.DocumentReady -= WcOnDocumentReady;
                _wc.AddressChanged -= WcOnAddressChanged;
                _wc.LoadingFrameFailed -= WcOnLoadingFrameFailed;
                _wc.LoadingFrame -= WcOnLoadingFrame;
                _wc.LoadingFrameComplete -= WcOnLoadingFrameComplete;
            }
        }

        private void WcOnLoadingFrameComplete(object sender, FrameEventArgs frameEventArgs)
        {
            Console.WriteLine(frameEventArgs.Url);
        }

        private void WcOnLoadingFrame(object sender, LoadingFrameEventArgs loadingFrameEventArgs)
        {
            Console.WriteLine(loadingFrameEventArgs.Url);
        }

        private void WcOnLoadingFrameFailed(object sender, LoadingFrameFailedEventArgs loadingFrameFailedEventArgs)
        {
            // A failed frame only prints its code. The waiter is not signalled, so the wait goes
            // on until a later Complete or the timeout.
            var errorCode = loadingFrameFailedEventArgs.ErrorCode;
            Console.WriteLine(errorCode);
        }

        private void WcOnAddressChanged(object sender, UrlEventArgs urlEventArgs)
        {
            // Follows navigation so TargetUrl reflects the address actually shown.
            TargetUrl = urlEventArgs.Url.AbsoluteUri;
        }

        private void WcOnDocumentReady(object sender, DocumentReadyEventArgs documentReadyEventArgs)
        {
            // Interactive and other states are ignored, so the wait ends only when the whole
            // document has finished loading.
            if (documentReadyEventArgs.ReadyState == DocumentReadyState.Complete)
            {
                _actionsWaiter.Set();
            }
        }


        public string GetHtml()
        {
            // Relies on Invoke running the delegate before it returns. The value is read back from
            // the closure.
            string result = "";

            var invoker = IocCore.Instance.Resolve<IUiAdapter>();
            invoker.Invoke(() => result = _wc.HTML);
            return result;
        }

        public string ExecuteJs(string js)
        {
            string result = "";

            var invoker = IocCore.Instance.Resolve<IUiAdapter>();
            // Like GetHtml, this runs on the UI thread and copies the script's result, cast to
            // string, out through the closure.
            invoker.Invoke(() => result = (string)_wc.ExecuteJavascriptWithResult(js));

            return result;
        }

        public string GetTitle()
        {
            string result = "";

            var invoker = IocCore.Instance.Resolve<IUiAdapter>();
            invoker.Invoke(() => result = _wc.Title);

            return result;
        }

        public string GetUrl()
        {
            string result = "";

            var invoker = IocCore.Instance.Resolve<IUiAdapter>();
            // This is the view's live Source, which can differ from TargetUrl when navigation
            // happened outside WaitForActions.
            invoker.Invoke(() => result = _wc.Source.AbsoluteUri);

            return result;
        }
    }
}
