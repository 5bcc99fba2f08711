using BRIBERIO.Abstract;

namespace BRIBERIO.Runner
{
    public class RunnerSessionRunnerStartupAction:ISessionRunnerStartupAction
    {
        #region Implementation of ISessionRunnerStartupAction

        /// <summary>
        /// Only logs the start; the browser type and view arguments are ignored.
        /// </summary>
        public void Invoke(System.Type browser, object browserView)
        {
           Utils.Nlog.LogsManager.I<App>("Session runner is started");    
        }

        #endregion
    }
}
