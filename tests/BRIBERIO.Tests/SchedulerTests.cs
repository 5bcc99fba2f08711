using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Schedule;
using BRIBERIO.API.XLOOAPI;
using BRIBERIO.IOC;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Model.Factories;
using BRIBERIO.Scheduler;
using BRIBERIO.Services;
using BRIBERIO.Utils;
using SignInServer;
using Xunit;

namespace BRIBERIO.Tests
{
    public class SchedulerTests : IDisposable
    {
        private SignInService _signIn;
        private HttpListener _site;
        private readonly object _pageHeld = new object();
        private bool _runnerWaits;
        private string _runnerProcessId;
        /// <summary>
        /// The constructor overwrites this variable for the whole process; Dispose restores the
        /// saved value.
        /// </summary>
        private readonly string _configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        private class RecordingService : IServiceImpl
        {
            public string UserId { get; set; }
            public string[] Contexts, Browsers;
            public string ScheduleId;

            public Task<IRunnerProcess> Run(string[] contextIds, string[] browsers, string scheduleId, string user, bool hidden)
            {
                Contexts = contextIds;
                Browsers = browsers;
                ScheduleId = scheduleId;
                return Task.FromResult<IRunnerProcess>(RunnerProcessFactory.Create("test run", scheduleId, user));
            }

            public void Stop(string id) { }
        }

        public SchedulerTests()
        {
            // The runner started by RunnerServiceImpl inherits XDG_CONFIG_HOME, so under Mono its
            // default data folder (application data + BRIBERIO) is this test's folder.
            var home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // xUnit builds a new instance for each test, so each test gets its own data folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            FilesSettings.DataDirectory = Path.Combine(home, "BRIBERIO") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(FilesSettings.DataDirectory);
            IocCore.Instance.Register(new NativeIocActivator());
        }

        public void Dispose()
        {
            // The runner is found again by its command line, then killed and awaited so it
            // releases the data file.
            if (_runnerProcessId != null)
            {
                var runner = RunnerOf(_runnerProcessId);
                runner?.Kill();
                runner?.WaitForExit(10000);
            }
            _signIn?.Dispose();
            _site?.Close();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
        }

        /// <summary>
        /// Polls every 250 ms. On timeout it returns the last value read, so callers assert on
        /// that.
        /// </summary>
        private static T WaitFor<T>(Func<T> read, Func<T, bool> done, int seconds)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            var value = read();
            while (!done(value) && DateTime.Now < until)
            {
                Thread.Sleep(250);
                value = read();
            }
            return value;
        }

        [Fact]
        public void Stored_schedule_is_discovered_and_its_job_runs_the_service_and_stores_fire_times()
        {
            var service = new RecordingService();
            IocCore.Instance.RegisterInstance<IServiceImpl>(service);
            IocCore.Instance.RegisterType<ICronCalculator, CronCalculator>();
            var user = IocCore.Instance.Resolve<IUserData>();
            user.UserId = "7";
            var browsers = new[] { ModelFactory.Create<Browser>("Chrome", null) };
            // Quartz cron with a seconds field: "* * * * * ?" fires every second. The window runs
            // from a minute ago to an hour ahead.
            var schedule = ScheduleBuilder.Create("every second", new[] { "c1", "c2" }, browsers, "* * * * * ?", null,
                user, DateTime.Now.AddMinutes(-1), DateTime.Now.AddHours(1), 0);
            ScheduleService.Instance.Save(schedule);

            var scheduler = new QuartzScheduler();
            IocCore.Instance.RegisterInstance<BRIBERIO.Abstract.Schedule.IScheduler>(scheduler);
            scheduler.Start();
            try
            {
                // Up to 20 seconds for the first fire to reach the service.
                WaitFor(() => service.Contexts, x => x != null, 20);
                var stored = WaitFor(() => ScheduleService.Instance.Find(schedule.Id).FirstOrDefault(),
                    x => x != null && x.LastFire != DateTime.MinValue, 10);

                Assert.Equal(new[] { "c1", "c2" }, service.Contexts);
                Assert.Equal(new[] { "Chrome" }, service.Browsers);
                Assert.Equal(schedule.Id, service.ScheduleId);
                // The stored LastFire comes from a run within the last minute, not from the
                // schedule's creation.
                Assert.True(stored.LastFire > DateTime.Now.AddMinutes(-1));
                Assert.True(stored.NextFire > stored.LastFire);
            }
            finally
            {
                scheduler.Shutdown();
            }
        }

        [Fact]
        public void A_schedule_whose_end_has_passed_does_not_run()
        {
            IocCore.Instance.RegisterInstance<IServiceImpl>(new RecordingService());
            IocCore.Instance.RegisterType<ICronCalculator, CronCalculator>();
            var user = IocCore.Instance.Resolve<IUserData>();
            user.UserId = "7";
            var browsers = new[] { ModelFactory.Create<Browser>("Chrome", null) };
            var schedule = ScheduleBuilder.Create("ended", new[] { "c1" }, browsers, "* * * * * ?", null,
                user, DateTime.Now.AddHours(-2), DateTime.Now.AddHours(-1), 0);
            ScheduleService.Instance.Save(schedule);

            var scheduler = new QuartzScheduler();
            IocCore.Instance.RegisterInstance<BRIBERIO.Abstract.Schedule.IScheduler>(scheduler);
            scheduler.Start();
            try
            {
                // Each run of the job stores its LastFire.
                var stored = WaitFor(() => ScheduleService.Instance.Find(schedule.Id).First(), x => x.LastFire != DateTime.MinValue, 5);

                Assert.Equal(DateTime.MinValue, stored.LastFire);
            }
            finally
            {
                scheduler.Shutdown();
            }
        }

        [Fact]
        public void A_schedule_without_a_cron_expression_is_scheduled()
        {
            var user = IocCore.Instance.Resolve<IUserData>();
            // A null cron expression with a count of 3; the test passes if Schedule does not
            // throw.
            var schedule = ScheduleBuilder.Create("no cron", new[] { "c1" }, new Browser[0], null, null,
                user, DateTime.Now.AddDays(1), DateTime.Now.AddDays(2), 3);

            var scheduler = new QuartzScheduler();
            scheduler.Start();
            try
            {
                scheduler.Schedule(schedule);
            }
            finally
            {
                scheduler.Shutdown();
            }
        }

        [Fact]
        public void CronCalculator_checks_expressions_and_gives_the_next_fire_time()
        {
            var calculator = new CronCalculator();

            Assert.True(calculator.IsValid("0 30 12 * * ?"));
            Assert.False(calculator.IsValid("every noon"));
            // Worked example: from 10:00 the next 12:30 is the same day.
            Assert.Equal(new DateTime(2024, 1, 1, 12, 30, 0), calculator.NextFire(new DateTime(2024, 1, 1, 10, 0, 0), "0 30 12 * * ?"));
            // From 13:00, 12:30 has passed, so the next fire is the following day.
            Assert.Equal(new DateTime(2024, 1, 2, 12, 30, 0), calculator.NextFire(new DateTime(2024, 1, 1, 13, 0, 0), "0 30 12 * * ?"));
        }

        /// <summary>
        /// Signs in to the stand-in, so ObnelioApi holds the domain, token and uuid that Run passes
        /// on, and stores a context of one page that this test serves a second late. Run is given
        /// that context many times over, so the built runner works for minutes and reports
        /// progress after each page.
        /// </summary>
        private IRunnerProcess StartRunner(RunnerServiceImpl service)
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "BRIBERIO.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            RunnerServiceImpl.RunnerPath = Path.Combine(root, "BRIBERIO.Runner", "bin", "Debug", "net48", "BRIBERIO.Runner.exe");

            var users = FilesSettings.DataDirectory + "users.json";
            File.WriteAllText(users, "[{\"login\":\"runner\",\"password\":\"secret\",\"user_id\":\"7\"}]");
            _signIn = new SignInService(TestSupport.FreePort(), users);
            _signIn.Start();
            ObnelioApi.Instance.Domain = _signIn.Url;
            // Blocks until sign-in succeeds, so Run has a token and uuid to pass on.
            Assert.NotNull(ObnelioApi.Instance.SignIn("runner", "secret").Result.token);

            _site = new HttpListener();
            _site.Prefixes.Add("http://127.0.0.1:" + TestSupport.FreePort() + "/");
            _site.Start();
            Task.Run(() =>
            {
                while (_site.IsListening)
                {
                    HttpListenerContext c;
                    try { c = _site.GetContext(); } catch { return; }
                    lock (_pageHeld)
                    {
                        // Set and pulsed under the lock so a waiting WhileRunnerWaits wakes.
                        _runnerWaits = true;
                        Monitor.PulseAll(_pageHeld);
                    }
                    // Holds the answer back for a second while the runner waits on this page.
                    Thread.Sleep(1000);
                    // This takes the lock, so work still running inside WhileRunnerWaits keeps the
                    // page unanswered until it ends.
                    lock (_pageHeld)
                        _runnerWaits = false;
                    var body = Encoding.UTF8.GetBytes("<html><head><title>Slow</title></head><body>slow</body></html>");
                    c.Response.ContentType = "text/html";
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            });
            // Domain is the listener prefix, trailing slash included, so the page Url "slow"
            // resolves under it.
            var site = new Site { Id = "site", Etag = "1", Name = "slow site", Domain = _site.Prefixes.Single(), Login = "", Password = "" };
            SiteService.Instance.Save(site);
            PageService.Instance.Save(new Page { Id = "page", Etag = "1", Name = "slow", Url = "slow" });
            var page = new PageContext { PageId = "page", Validators = new List<ValidatorContext>() };
            ContextService.Instance.Save(new Context { Id = "context", Etag = "1", Sites = { new SiteContext { SiteId = site.Id, Pages = new List<PageContext> { page } } } });

            // A hundred copies of the context keep the runner busy for minutes, so it is still
            // running when Stop is called.
            var process = service.Run(Enumerable.Repeat("context", 100).ToArray(), new[] { "*" }, "schedule", null, true).Result;
            // Kept so Dispose can find and kill the runner if the test fails.
            _runnerProcessId = process.Id;
            return process;
        }

        /// <summary>
        /// The runner, another process, opens the shared data file between its pages, and two
        /// processes using one LiteDB file at the same time break each other's reads and writes.
        /// So the work runs while the runner waits for a page; null when no page is asked for
        /// within ten seconds.
        /// </summary>
        private T WhileRunnerWaits<T>(Func<T> work) where T : class
        {
            var until = DateTime.Now.AddSeconds(10);
            lock (_pageHeld)
            {
                while (!_runnerWaits)
                {
                    var left = until - DateTime.Now;
                    // Monitor.Wait gives false on timeout. The loop also rechecks the flag after a
                    // wake, since the page may already have been answered.
                    if (left <= TimeSpan.Zero || !Monitor.Wait(_pageHeld, left))
                        return null;
                }
                // Work runs with the lock held, which keeps the page request unanswered until it
                // returns.
                return work();
            }
        }

        /// <summary>
        /// The live runner started for the record: its command line names the record (Linux /proc).
        /// </summary>
        private static Process RunnerOf(string id)
        {
            foreach (var directory in Directory.GetDirectories("/proc"))
            {
                try
                {
                    // cmdline holds the arguments joined by NUL characters, so a plain substring
                    // search finds "process=" and the id.
                    if (File.ReadAllText(Path.Combine(directory, "cmdline")).Contains("process=" + id))
                        return Process.GetProcessById(int.Parse(Path.GetFileName(directory)));
                }
                catch (Exception)
                {
                    // Not a process, or it has just ended.
                }
            }
            return null;
        }

        private static RunnerProcess Record(string id)
        {
            return RunnerProcessService.Instance.Find(id).FirstOrDefault();
        }

        [Fact]
        public void Stop_makes_the_runner_cancel()
        {
            var service = new RunnerServiceImpl();
            var process = StartRunner(service);
            // Progress above zero means the runner has finished at least one page and is between
            // pages.
            var running = WaitFor(() => WhileRunnerWaits(() => Record(process.Id)), x => x != null && x.Active && x.Progress > 0, 60);
            Assert.True(running != null && running.Active && running.Progress > 0);
            Assert.NotNull(RunnerOf(process.Id));

            // Stop is called while the runner is held on a page, so it does not touch the data
            // file at the same time.
            Assert.NotNull(WhileRunnerWaits(() => { service.Stop(process.Id); return process; }));

            // The whole run takes minutes; a cancelled runner deletes its record after its next page
            // and ends.
            Assert.Null(WaitFor(() => RunnerOf(process.Id), x => x == null, 30));
            // A cancelled runner deletes its own record.
            Assert.Null(Record(process.Id));
        }
    }
}
