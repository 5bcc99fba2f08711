using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BRIBERIO.Abstract;
using BRIBERIO.Common;

namespace BRIBERIO.Tools.Web
{
    /// <summary>
    /// Records the requests a page makes while an instance lives.
    /// </summary>
    public abstract class AbstractRequestListener : IDisposable
    {
        protected Action<string> OnRequestUrl;

        public ObservableCollection<RequestsLogMessage> RequestsLog { get; } = new ObservableCollection<RequestsLogMessage>();

        /// <summary>
        /// The callback gets the URL of each request as it starts.
        /// </summary>
        public AbstractRequestListener WithCallback(Action<string> onRequestUrl)
        {
            OnRequestUrl = onRequestUrl;
            return this;
        }

        /// <summary>
        /// Completes once no tracked request is pending.
        /// </summary>
        public abstract Task Wait(IStateMachine sm);

        public abstract void Dispose();
    }
}
