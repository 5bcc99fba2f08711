using System.Windows;
using BRIBERIO.Abstract.Schedule;
using BRIBERIO.IOC;
using BRIBERIO.Ioc;

namespace SitesValidationTool.UI
{
    /// <summary>
    /// Registers the shared and the desktop host services, starts the scheduler and opens the main
    /// window; the scheduler is shut down on exit.
    /// </summary>
    public partial class App : Application
    {
        private IScheduler scheduler;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            IocCore.Instance.Register(new NativeIocActivator());
            IocCore.Instance.Register(new WpfHostIocActivator(Dispatcher));

            scheduler = IocCore.Instance.Resolve<IScheduler>();
            scheduler.Start();

            MainWindow = new MainWindow();
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (scheduler != null)
                scheduler.Shutdown();
            base.OnExit(e);
        }
    }
}
