using BRIBERIO.Abstractions.UIAbstractions;

namespace BRIBERIO.Runner
{
    public class ServiceUiAdapter:IUiAdapter
    {
        #region Implementation of IUiAdapter

        public void Invoke(System.Action action)
        {
            // Runs the action synchronously on the application's dispatcher thread.
            CommandsExecutor.App.Dispatcher.Invoke(action);
        }

        #endregion
    }
}
