using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BRIBERIO.Common;
using BRIBERIO.Model;
using BRIBERIO.Runner;
using BRIBERIO.Services;
using BRIBERIO.Utils;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.ViewModel.SessionRunnerModule;
using SignInServer;
using Xunit;

namespace BRIBERIO.Tests
{
    public class RunnerTests
    {
        // The executor's command tables are static, so the process holds one executor.
        private static readonly CommandsExecutor Executor = new CommandsExecutor();

        [Fact]
        public void Show_lists_stored_items_pages_them_and_rejects_unknown_words()
        {
            TestSupport.StartAsRunner();
            // Three items, so a page of one can show the second item without the first.
            foreach (var name in new[] { "first", "second", "third" })
                ContextService.Instance.Save(new Context { Id = name, Name = name });
            var lines = new List<string>();
            var errors = new List<string>();
            // The callbacks are global; they are restored so later tests log as before.
            var info = LogsManager.InfoLogCallback;
            var error = LogsManager.ExceptionLogCallback;
            LogsManager.InfoLogCallback = lines.Add;
            LogsManager.ExceptionLogCallback = errors.Add;
            try
            {
                Executor.Parse("show contexts");
                // With arguments 1 1, the listing holds second but not first.
                Executor.Parse("show contexts 1 1");
                Executor.Parse("show nothing");
                Executor.Parse("show");
                // "my secret" splits into two words, so signin gets a wrong argument count.
                Executor.Parse("signin http://127.0.0.1 admin my secret");
            }
            finally
            {
                LogsManager.InfoLogCallback = info;
                LogsManager.ExceptionLogCallback = error;
            }

            // Each command above writes one info line, in order; the signin failure goes to the
            // error log instead.
            Assert.Contains("- first : first", lines[0]);
            Assert.Contains("- third : third", lines[0]);
            Assert.Contains("(first 1)", lines[1]);
            Assert.Contains("- second : second", lines[1]);
            Assert.DoesNotContain("first : first", lines[1]);
            Assert.EndsWith("module is not found", lines[2]);
            Assert.EndsWith("Incorrect command", lines[3]);
            // A wrong word count is reported without the words, which hold the password.
            Assert.Contains("signin wrong parameters count", errors.Single());
            Assert.DoesNotContain("secret", errors.Single());
        }

        [Fact]
        public void Without_arguments_the_runner_reads_commands_until_its_input_ends()
        {
            // Started with no arguments, so the runner reads commands from standard input.
            var runner = Process.Start(new ProcessStartInfo("mono", $"\"{RunnerExe()}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true
            });
            runner.StandardInput.WriteLine("show nothing");
            // Closing input is what ends the runner's read loop and lets it exit.
            runner.StandardInput.Close();
            var output = runner.StandardOutput.ReadToEnd();
            Assert.True(runner.WaitForExit(60000));

            Assert.Equal(0, runner.ExitCode);
            Assert.Contains("module is not found", output);
            Assert.Contains("Bye", output);
        }

        [Fact]
        public void The_runner_signs_in_and_runs_a_context_from_its_arguments()
        {
            // Under Mono the runner's data folder is $XDG_CONFIG_HOME/BRIBERIO: this test's data.
            var configHome = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Points this process at the folder the runner will use, so both see the same stored
            // items.
            TestSupport.StartAsRunner(Path.Combine(configHome, "BRIBERIO") + Path.DirectorySeparatorChar);
            var users = FilesSettings.DataDirectory + "users.json";
            File.WriteAllText(users, "[{\"login\":\"runner\",\"password\":\"secret\",\"user_id\":\"7\"}]");
            var signIn = new SignInService(TestSupport.FreePort(), users);
            signIn.Start();
            using (signIn)
            using (var site = new PageServer(new Dictionary<string, Tuple<int, string>> { { "/home", Tuple.Create(200, "<html><head><title>Home</title></head><body><h1>Welcome</h1></body></html>") } }))
            {
                // Domain ends in "/" and the page Url is "home", so the runner requests /home.
                SiteService.Instance.Save(new Site { Id = "site", Name = "site", Domain = site.Root + "/" });
                PageService.Instance.Save(new Page { Id = "home", Name = "home", Url = "home" });
                ValidatorService.Instance.Save(new Validator { Id = "heading", Name = "heading", Method = "xpath equals", Query = "//h1", ExpectedResult = "Welcome" });
                ContextService.Instance.Save(new Context { Id = "context", Sites = { new SiteContext { SiteId = "site", Pages = new List<PageContext> {
                    new PageContext { PageId = "home", Validators = new List<ValidatorContext> { new ValidatorContext { ValidatorId = "heading" } } } } } } });

                // A missing context still counts as one of the two runs, so "context" reports 50 to 100.
                var start = new ProcessStartInfo("mono", $"\"{RunnerExe()}\" domain={signIn.Url} login=runner password=secret contexts=missing,context")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true
                };
                // The runner derives its data folder from this variable, matching the folder set
                // above.
                start.EnvironmentVariables["XDG_CONFIG_HOME"] = configHome;
                var runner = Process.Start(start);
                var output = runner.StandardOutput.ReadToEnd();
                Assert.True(runner.WaitForExit(120000));

                Assert.Equal(0, runner.ExitCode);
                Assert.Contains("You are signed in.", output);
                Assert.Contains("progress: 100", output);
                // Output numbers use '.', so they are parsed with the invariant culture; every
                // progress value must lie in 0 to 100.
                Assert.All(Regex.Matches(output, @"progress: ([\d.]+)").Cast<Match>(), m => Assert.InRange(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0, 100));
                Assert.Contains("BRIBERIO.Runner is finished successfully", output);
                Assert.Contains("GET /home", site.Requests);
                var session = SessionService.Instance.GetItems().Single();
                // Three single levels down from the snapshot root to the one validator.
                var validator = SessionSnapshotManager.Instance.GetSnapshot(session).Childs.Single().Childs.Single().Childs.Single();
                Assert.IsType<ValidatorSessionRunnerNodeViewModel>(validator);
                Assert.Equal(ComponentStatusValue.Successed, validator.ComponentStatus);
            }
        }

        private static string RunnerExe()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test output folder to the folder holding the solution file.
            while (!File.Exists(Path.Combine(root, "BRIBERIO.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(root, "BRIBERIO.Runner", "bin", "Debug", "net48", "BRIBERIO.Runner.exe");
        }
    }
}
