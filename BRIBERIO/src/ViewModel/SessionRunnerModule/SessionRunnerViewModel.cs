using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Extensions;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Model.Factories;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.Tools.Api;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.SiteModule;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    /// <summary>
    /// Runs a context as a session: joins its sites, pages and validators, builds the node tree,
    /// runs every site in one browser adapter and saves the tree as the session's snapshot.
    /// </summary>
    public class SessionRunnerViewModel : BindableBase
    {
        private readonly IBrowserView _view;
        private IStateMachine _stateMachine;
        private Browser _browser;
        private double _progress;
        private string _sessionLog;

        public Browser Browser
        {
            get { return _browser; }
            set { SetProperty(ref _browser, value); }
        }

        /// <summary>
        /// Percent of the pages done; 100 when a run ends.
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            set { SetProperty(ref _progress, value); }
        }

        public string SessionLog
        {
            get { return _sessionLog; }
            set { SetProperty(ref _sessionLog, value); }
        }

        public SessionExplorerViewModel SessionExplorer { get; }

        public ICommand StopCommand { get; }

        public SessionRunnerViewModel(IBrowserView view)
        {
            _view = view;
            SessionExplorer = new SessionExplorerViewModel();
            StopCommand = new DelegateCommand(Stop);
        }

        public static void Log(SessionRunnerViewModel vm, string message)
        {
            // Each message is appended on its own line, so the log only grows during a run.
            vm.SessionLog += message + Environment.NewLine;
        }

        /// <summary>
        /// The next state action of the run throws OperationCanceledException, which ends it.
        /// </summary>
        public void Stop()
        {
            // Before the first run there is no state machine, so Stop then does nothing.
            _stateMachine?.SetState<CancelledState>();
        }

        /// <summary>
        /// Asks which of the context's sites to run, then runs those.
        /// </summary>
        public async Task RunAsync(Context context)
        {
            var notification = IocCore.Instance.Resolve<IUserNotificationAdapter>();
            // With no sites the selection window is never opened.
            if (!context.Sites.Any())
            {
                notification.Show(Resource.SessionRunnerViewModel_RunAsync_Sites_list_is_empty);
                return;
            }

            var selection = new SiteSelectionViewModel();
            selection.Sites.AddRange(SiteService.Instance.Find(context.Sites.Select(x => x.SiteId).ToArray())
                .Select(x => new SiteListItemViewModel {Model = x}));
            WindowsHelper.CreateSiteSelectionWindow(selection);

            if (!selection.SelectedSites.Any())
            {
                notification.Show(Resource.SessionRunnerViewModel_RunAsync_Cant_run_session_without_selected_sites);
                return;
            }
            // The run gets a new Context holding only the name and the chosen sites, in the
            // context's order. The passed context is not changed.
            await Running(new Context
            {
                Name = context.Name,
                Sites = context.Sites.Where(x => selection.SelectedSites.Any(s => s.Id == x.SiteId)).ToList()
            });
        }

        public async Task Running(Context context)
        {
            Progress = 0;
            // Each run gets a new state machine, so a cancel from an earlier run does not carry
            // over.
            _stateMachine = new StateMachine();
            // BrowserReflectionType is a full name without assembly; Type.GetType finds it here
            // because IChromium is declared in this assembly.
            var factoryType = Type.GetType(Browser.BrowserReflectionType);
            IocCore.Instance.Resolve<ISessionRunnerStartupAction>().Invoke(factoryType, _view);

            var session = new SessionFactory().CreateSession(context.Name, IocCore.Instance.Resolve<IUserData>().UserId);
            var root = new RootSessionRunnerNodeViewModel {Session = session, Name = session.ToString()};
            SessionExplorer.Root = root;
            Log(this, Resource.Message_Session_is_started_at_ + session.StartedOn);
            try
            {
                foreach (var siteContext in await new Joiner().Join(context.Sites))
                {
                    root.Childs.Add(new SiteSessionRunnerNodeViewModel(siteContext));
                }

                // Pages are counted as the site nodes' children. With 4 pages, the third one done
                // sets Progress to 3 * 100 / 4 = 75.
                var pages = root.Childs.Sum(x => x.Childs.Count);
                var done = 0;
                var factory = (IBrowserAdapterFactory) IocCore.Instance.Resolve(factoryType, _view);
                // One adapter serves every site and is disposed after the last site, or when a
                // cancel leaves the loop.
                using (var adapter = factory.Create(false))
                {
                    foreach (var site in root.Childs.OfType<SiteSessionRunnerNodeViewModel>())
                    {
                        await site.RunInner(adapter, _stateMachine, () => Progress = ++done * 100d / pages);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancel ends the run quietly. The finally block still saves what ran.
                Log(this, Resource.Message_Operation_was_cancelled);
            }
            finally
            {
                // This runs whether the run finished, was cancelled or threw. Other exceptions
                // still propagate afterwards, with the snapshot saved and Progress at 100.
                root.UpdateStatus();
                // CreateDirectory does nothing when the folder exists. It ensures the snapshot
                // path exists before saving.
                Directory.CreateDirectory(SessionSnapshotManager.Instance.Config.Path);
                SessionSnapshotManager.Instance.SaveSnapshot(root);
                ActivityManager.WasRunned(context.Name);
                Progress = 100;
            }
        }
    }
}
