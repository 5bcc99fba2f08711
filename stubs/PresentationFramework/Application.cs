// Stands in for WPF's System.Windows.Application: Run raises Startup and runs a plain message loop on the calling thread; Shutdown raises Exit and ends the loop.
using System.Runtime.ExceptionServices;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public delegate void ExitEventHandler(object sender, ExitEventArgs e);

    public class StartupEventArgs : EventArgs
    {
    }

    public class ExitEventArgs : EventArgs
    {
    }

    public class Application
    {
        public event StartupEventHandler Startup;
        public event ExitEventHandler Exit;

        /// <summary>
        /// Raised when a Startup handler throws; unless a handler sets Handled, Run rethrows.
        /// </summary>
        public event DispatcherUnhandledExceptionEventHandler DispatcherUnhandledException;

        public Dispatcher Dispatcher { get; } = new Dispatcher();

        /// <summary>
        /// Returns after Shutdown.
        /// </summary>
        public void Run()
        {
            Dispatcher.Run(() => Startup?.Invoke(this, new StartupEventArgs()), unhandled);
        }

        public void Shutdown()
        {
            Exit?.Invoke(this, new ExitEventArgs());
            Dispatcher.Stop();
        }

        private void unhandled(Exception exception)
        {
            var args = new DispatcherUnhandledExceptionEventArgs(exception);
            DispatcherUnhandledException?.Invoke(this, args);
            if (!args.Handled)
                ExceptionDispatchInfo.Capture(exception).Throw();
        }
    }
}
