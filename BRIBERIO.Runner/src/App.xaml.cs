/*
 * Authenticates a user, then runs one browser session for each pair of context id and browser
 * name, and reports progress through a shared runner-process record. Authentication uses the API
 * singleton with a domain, uuid and token when all three are set. Otherwise it signs in with
 * domain, login and password. The record is found by ProcessId or created, marked active, and
 * rewritten on every progress step. Each progress step re-reads the record and cancels the run if
 * it is gone or inactive. finishProcess deletes the record on completion, on exit, on process exit
 * and on dispatcher exceptions. The public properties must be set before Startup fires.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using BRIBERIO.API.Browser;
using BRIBERIO.API.XLOOAPI;
using BRIBERIO.Model;
using BRIBERIO.ViewModel.Auth;
using BRIBERIO.ViewModel.SessionRunnerModule;
using BRIBERIO.Ioc;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Abstract.Schedule;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.Services;
using BRIBERIO.Model.Factories;

namespace BRIBERIO.Runner
{
    public class App : Application
    {
        /// <summary>
        /// Holds the failure from the startup work or the dispatcher handler; CommandsExecutor
        /// reads it after Run returns to log the outcome.
        /// </summary>
        public Exception Exception { get; set; }
        /// <summary>
        /// Iterated by RunSigned, so it must be non-null before startup; the id "*" selects the
        /// first stored context.
        /// </summary>
        public string[] ContextIds { get; set; }
        public string[] Browsers { get; set; }

        /// <summary>
        /// Id of an existing runner-process record to reuse; if the store has no such record,
        /// RunSigned creates a new one.
        /// </summary>
        public string ProcessId { get; set; }

        public string Login { get; set; }
        public string Token { get; set; }
        public string Uuid { get; set; }
        public string Domain { get; set; }
        public string Password { get; set; }

        public IRunnerProcess Process { get; set; }

        public BrowserResolver BrowserResolver { get; set; }

        public Stopwatch Stopwatch { get; set; }

        /// <summary>
        /// finishProcess is attached to both Exit and ProcessExit, so it can run more than once;
        /// after the first delete, the re-read leaves Process null and later calls do nothing.
        /// </summary>
        public App()
        {
            this.Startup += Application_Startup;
            AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
            {
                LogsManager.I<App>("process finish");
                finishProcess();
            };
            this.Exit += (sender, args) =>
            {
                finishProcess();
            };
            this.BrowserResolver = new BrowserResolver();
        }

        /// <summary>
        /// Any exception in the sign-in or run is caught and kept in Exception; the finally block
        /// always deletes the record and shuts the app down, which ends Application.Run for the
        /// caller.
        /// </summary>
        async void Application_Startup(object sender, StartupEventArgs e)
        {
            this.Stopwatch = Stopwatch.StartNew();
            LogsManager.ExceptionLogCallback = Console.WriteLine;
            LogsManager.InfoLogCallback = Console.WriteLine;
            LogsManager.SessionLogCallback = Console.WriteLine;
            try
            {
                this.DispatcherUnhandledException += OnDispatcherUnhandledException;
                var userViewModel = IocCore.Instance.Resolve<UserViewModel>();
                var signInViewModel = new SigninInViewModel(userViewModel, ()=>Console.WriteLine("setup action is fired"));
                // The token path needs all three values; for example, Domain and Token set with
                // Uuid empty falls through to the login path.
                if(!string.IsNullOrEmpty(this.Domain) && !string.IsNullOrEmpty(this.Uuid) && !string.IsNullOrEmpty(this.Token))
                {
                    ObnelioApi.Instance.Domain = this.Domain;
                    ObnelioApi.Instance.Uuid = this.Uuid;
                    ObnelioApi.Instance.Token = this.Token;
                    var response =  await ObnelioApi.Instance.Auth();
                    // No token check is made on this path; the auth response goes straight into
                    // the user view model along with the password.
                    signInViewModel.SetUserViewModelValues(response, this.Password);
                }
                else
                {
                    signInViewModel.Domain = this.Domain;
                    signInViewModel.Login = this.Login;
                    signInViewModel.Password = Password;
                    LogsManager.I<App>($"signing in as {this.Login} to {this.Domain}");

                    SignInResponse response = await signInViewModel.SigningIn();
                    // An empty token means sign-in failed; the return still passes through
                    // finally, so the app shuts down with Exception left null.
                    if (string.IsNullOrEmpty(response.token))
                    {
                        LogsManager.E<App>("Signing in error: " + response.error_message, new Exception(response.error_message));
                        return;
                    }
                }
                await this.RunSigned(userViewModel);
            }
            catch (Exception exception)
            {
                LogsManager.E<App>("BRIBERIO.Runner main work exception", exception);
                this.Exception = exception;
            }
            finally
            {
                finishProcess();
                // Shutdown goes through Dispatcher.Invoke so it runs on the UI thread.
                this.Dispatcher.Invoke(() =>
                {
                   this.Shutdown();
                });
            }
        }

        /// <summary>
        /// Deletes the record, then re-reads it by id, so Process ends up holding whatever the
        /// store still has, normally null.
        /// </summary>
        void finishProcess()
        {
            if (this.Process != null)
            {
                RunnerProcessService.Instance.Delete(this.Process as RunnerProcess);
                Process = RunnerProcessService.Instance.Find(Process.Id).FirstOrDefault();
                LogsManager.I<App>("process is finished");
            }
        }

        private async Task RunSigned(UserViewModel userViewModel)
        {
            this.Process = RunnerProcessService.Instance.Find(this.ProcessId).FirstOrDefault();
            if (this.Process == null)
            {
                this.Process = RunnerProcessFactory.Create("BRIBERIO.Runner process", "undefined", userViewModel.UserId);
            }
            this.Process.Active = true;
            // A fresh etag makes the store write the record that an outside caller created.
            (this.Process as RunnerProcess).Etag = Guid.NewGuid().ToString("N");
            RunnerProcessService.Instance.Save(this.Process as RunnerProcess);
            Context context = null;
            // One measurement per context and browser pair; with 2 contexts and 3 browsers that is
            // 6 pairs, and measure is 100/6 = 16.67 percent per pair.
            var measurements = this.ContextIds.Length*this.Browsers.Length;
            var done = 0;
            var measure = 100d/measurements;

            foreach (var contextId in this.ContextIds)
            {
                foreach (var browserName in this.Browsers)
                {
                    // The lookup is repeated for every browser, and "*" takes the first item the
                    // context service returns.
                    context = contextId == "*" ? ContextService.Instance.GetItems().FirstOrDefault() : ContextService.Instance.Find(contextId).FirstOrDefault();
                    if (context != null)
                    {
                        var runner = new SessionRunnerViewModel(new SvtrunnerBrowserView());
                        var browser = browserName ?? "";
                        // OnProgress can throw OperationCanceledException from inside this handler
                        // when the record has been deactivated.
                        runner.PropertyChanged += (o, args) =>
                         {
                             if (args.PropertyName == "Progress")
                             {
                                 // Progress is the completed pairs' share plus the runner's own
                                 // progress scaled to one pair. With done=1, measure=16.67 and
                                 // runner progress 40, that is 23.33.
                                 this.OnProgress(done * measure + runner.Progress * measure / 100);
                             }
                         };
                        // Null or empty browser names are resolved as "*".
                        runner.Browser = this.BrowserResolver.GetBrowser(string.IsNullOrEmpty(browser) ? "*" : browser);
                        // The context name is overwritten with the login and the current time
                        // before each run.
                        context.Name = $"briberio service session @ {userViewModel.Login} @ {DateTime.Now}";
                        await runner.Running(context).ConfigureAwait(false);
                    }
                    else
                    {
                        LogsManager.I<App>("Context is not found");
                    }
                    // done is counted even when the context was not found, so after the last pair
                    // the progress reaches 6 × 16.67 = 100.
                    done++;
                    this.OnProgress(done * measure);
                }
            }
        }


        /// <summary>
        /// Re-reads the record first; a missing or inactive record throws
        /// OperationCanceledException, which stops RunSigned and is stored in Exception by the
        /// startup catch.
        /// </summary>
        void OnProgress(double  progress)
        {
            this.Process = RunnerProcessService.Instance.Find(this.Process.Id).FirstOrDefault();
            if (this.Process == null || !this.Process.Active)
            {
                throw new OperationCanceledException("Operation is cancelled");
            }
            lock (Process)
            {
                var process = this.Process as RunnerProcess;
                process.Progress = progress;
                // Each save gets a new etag and is followed by a re-read, so Process and the
                // logged value reflect what the store holds.
                process.Etag = Guid.NewGuid().ToString("N");
                RunnerProcessService.Instance.Save( process );
                this.Process = RunnerProcessService.Instance.Find(this.Process.Id).FirstOrDefault();
                LogsManager.I<App>("progress: "+this.Process.Progress);
            }
        }

        /// <summary>
        /// Deletes the record and keeps the exception for callers; Handled is not set here.
        /// </summary>
        void OnDispatcherUnhandledException(object sender,
            System.Windows.Threading.DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs)
        {
            finishProcess();
            Exception = dispatcherUnhandledExceptionEventArgs.Exception;
        }
    }
}
