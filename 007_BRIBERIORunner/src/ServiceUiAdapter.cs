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

namespace BRIBERIO.Runner
{
    /// <summary>
    /// The runner has no windows: a notification is a console line.
    /// </summary>
    public class ConsoleNotificationAdapter : IUserNotificationAdapter
    {
        public void Show(string message)
        {
            System.Console.WriteLine(message);
        }
    }
}
