using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.IOC;
using BRIBERIO.Abstract.Schedule;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Chromium;
using BRIBERIO.Model;
using BRIBERIO.Scheduler;
using BRIBERIO.Services;
using BRIBERIO.Tools.Api.BrowserTypes;
using BRIBERIO.ViewModel;
using SitesValidationTool.UI.Editors;
using SitesValidationTool.UI.Windows;

namespace SitesValidationTool.UI
{
    /// <summary>
    /// What the desktop host adds to NativeIocActivator: UI services over its dispatcher and
    /// message boxes, its windows (a new one per Resolve), the browser, the item services the
    /// context editor's candidate lists resolve, and the scheduler.
    /// </summary>
    public class WpfHostIocActivator : AbstractIocActivator
    {
        public WpfHostIocActivator(Dispatcher dispatcher)
        {
            Actions = new List<Action<IIocWrapper>>() {
                new Action<IIocWrapper>(uc => {
                    // One dispatcher adapter is shared, and it always targets the dispatcher
                    // passed in here.
                    uc.RegisterInstance<IUiAdapter>(new DispatcherUiAdapter(dispatcher));
                    uc.RegisterInstance<IUserNotificationAdapter>(new MessageBoxNotificationAdapter());
                    // A type registration, so each confirmation gets its own dialog and Result.
                    uc.RegisterType<IConfirmDialog, MessageBoxConfirmDialog>();
                    uc.RegisterInstance<ISessionRunnerStartupAction>(new StatusBarSessionRunnerStartupAction());
                }),

                new Action<IIocWrapper>(uc => {
                    uc.RegisterType<ISiteEditor, SiteEditor>();
                    uc.RegisterType<IPageEditor, PageEditor>();
                    uc.RegisterType<IValidatorEditor, ValidatorEditor>();
                    uc.RegisterType<IContextEditor, ContextEditor>();
                    uc.RegisterType<IScheduleEditor, ScheduleEditor>();
                    uc.RegisterType<IContextCloneWindow, ContextCloneWindow>();
                    uc.RegisterType<IContextImportWindow, ContextImportWindow>();
                    uc.RegisterType<ISessionWindow, SessionWindow>();
                    uc.RegisterType<ISettingsWindow, SettingsWindow>();
                    uc.RegisterType<ISiteSelectionWindow, SitesSelectionDialog>();
                }),

                // The same browser registrations as the runner's.
                new Action<IIocWrapper>(uc => {
                    // The runner resolves the factory from Browser.BrowserReflectionType and casts
                    // it to IBrowserAdapterFactory, so the type registered here must also
                    // implement that.
                    uc.RegisterType<IChromium, AwesomiumOffscreenBrowserAdapterFactory>();
                    uc.RegisterType<IBrowserAdapterFactory, AwesomiumOffscreenBrowserAdapterFactory>();
                    uc.RegisterType<IBrowserAdapter, AwesomiumBrowserAdapter>();
                    uc.RegisterType<AbstractInlinedApi, AwesomiumInlinedApi>();
                    uc.RegisterType<IWebSessionAdapter, AwesomiumWebSession>();
                }),

                new Action<IIocWrapper>(uc => {
                    // Registered as instances, so the context editor's lists share the services'
                    // single objects.
                    uc.RegisterInstance<AbstractItemService<Site>>(SiteService.Instance);
                    uc.RegisterInstance<AbstractItemService<Page>>(PageService.Instance);
                    uc.RegisterInstance<AbstractItemService<Validator>>(ValidatorService.Instance);
                }),

                new Action<IIocWrapper>(uc => {
                    uc.RegisterType<ICronCalculator, CronCalculator>();
                    uc.RegisterType<IServiceImpl, RunnerServiceImpl>();
                    // One scheduler instance serves the whole program.
                    uc.RegisterInstance<IScheduler>(new QuartzScheduler());
                })
            };
        }
    }

    /// <summary>
    /// Runs the action on the UI thread and waits for it.
    /// </summary>
    public class DispatcherUiAdapter : IUiAdapter
    {
        private readonly Dispatcher dispatcher;

        public DispatcherUiAdapter(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public void Invoke(Action action)
        {
            // Dispatcher.Invoke blocks until the action is done, and runs it directly when already
            // on the UI thread.
            dispatcher.Invoke(action);
        }
    }

    /// <summary>
    /// Shows in the status bar that a session run has started.
    /// </summary>
    public class StatusBarSessionRunnerStartupAction : ISessionRunnerStartupAction
    {
        public void Invoke(Type browser, object browserView)
        {
            // The browser type and view are not used here; the text is always the same.
            StatusBarManager.Instance.SetStatus("Session is started");
        }
    }

    public class MessageBoxNotificationAdapter : IUserNotificationAdapter
    {
        public void Show(string message)
        {
            // Blocks until the box is closed.
            MessageBox.Show(message);
        }
    }

    /// <summary>
    /// A yes/no message box; Result is true when the user answers yes.
    /// </summary>
    public class MessageBoxConfirmDialog : IConfirmDialog
    {
        public bool Result { get; set; }

        public void Show(string message)
        {
            // Any answer but Yes leaves Result false.
            Result = MessageBox.Show(message, "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}
