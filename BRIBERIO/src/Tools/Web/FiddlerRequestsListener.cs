using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using BRIBERIO.Abstract;
using BRIBERIO.Common;
using BRIBERIO.Utils.Nlog;
using Fiddler;

namespace BRIBERIO.Tools.Web
{
    /// <summary>
    /// Listens to the process-wide loopback proxy, which starts on first use of the class.
    /// </summary>
    public class FiddlerRequestsListener : AbstractRequestListener
    {
        private readonly ConcurrentDictionary<Session, bool> _pending = new ConcurrentDictionary<Session, bool>();

        static FiddlerRequestsListener()
        {
            FiddlerApplication.Startup(0);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => FiddlerApplication.Shutdown();
            Proxy = SystemResource.loopback_ip + ":" + FiddlerApplication.ListenPort;
        }

        public FiddlerRequestsListener()
        {
            FiddlerApplication.BeforeRequest += FiddlerApplicationOnBeforeRequest;
            FiddlerApplication.AfterSessionComplete += FiddlerApplication_AfterSessionComplete;
        }

        public static string Proxy { get; }

        private void FiddlerApplicationOnBeforeRequest(Session oSession)
        {
            try
            {
                _pending[oSession] = true;
                OnRequestUrl?.Invoke(oSession.fullUrl);
            }
            catch (Exception e)
            {
                LogsManager.E<FiddlerRequestsListener>(Resource.RequestsWaiter_FiddlerApplicationOnBeforeRequest_request_registration_error, e);
            }
        }

        // Every session that completes while the listener lives is logged, even one started before it.
        private void FiddlerApplication_AfterSessionComplete(Session oSession)
        {
            try
            {
                lock (RequestsLog)
                {
                    RequestsLog.Add(new RequestsLogMessage
                    {
                        Message = oSession.fullUrl, Method = oSession.RequestMethod,
                        Status = oSession.responseCode, ContentType = oSession.ResponseHeaders["Content-Type"]
                    });
                }
            }
            catch (Exception e)
            {
                LogsManager.E<FiddlerRequestsListener>(Resource.RequestsWaiter_FiddlerApplication_AfterSessionComplete_request_releasing_error, e);
            }
            finally
            {
                _pending.TryRemove(oSession, out _);
            }
        }

        /// <summary>
        /// Polls until no request started while the listener lives is open, for at most
        /// RequestsWaiter_WaitFor ms; each poll provides the state action, so a stop leaves here.
        /// </summary>
        public override async Task Wait(IStateMachine sm)
        {
            if (!FiddlerApplication.IsStarted())
            {
                LogsManager.I<FiddlerRequestsListener>(Resource.PageLoader_mayWaitAjax_Fiddler_proxy_is_not_set__unavailable_to_wait_requests);
                return;
            }
            var until = DateTime.Now.AddMilliseconds(SystemResource.RequestsWaiter_WaitFor);
            while (!_pending.IsEmpty && DateTime.Now < until)
            {
                sm.ProvideStateAction();
                await Task.Delay(100);
            }
        }

        public override void Dispose()
        {
            FiddlerApplication.BeforeRequest -= FiddlerApplicationOnBeforeRequest;
            FiddlerApplication.AfterSessionComplete -= FiddlerApplication_AfterSessionComplete;
        }
    }
}
