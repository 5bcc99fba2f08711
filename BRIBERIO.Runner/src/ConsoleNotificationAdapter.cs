using BRIBERIO.Abstractions.UIAbstractions;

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
