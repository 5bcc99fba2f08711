using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Schedule;
using BRIBERIO.API.XLOOAPI;
using BRIBERIO.Model.Factories;
using BRIBERIO.Services;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BRIBERIO.Scheduler
{
    /// <summary>
    /// Starts each run as a BRIBERIO.Runner process that reports its progress into the process
    /// record created here; Stop clears Active, and the runner cancels at its next progress report.
    /// </summary>
    public class RunnerServiceImpl : IServiceImpl
    {
        /// <summary>
        /// Path of BRIBERIO.Runner.exe; by default it sits beside this assembly.
        /// </summary>
        public static string RunnerPath { get; set; } =
            Path.Combine(Path.GetDirectoryName(typeof(RunnerServiceImpl).Assembly.Location), "BRIBERIO.Runner.exe");

        public string UserId { get; set; }

        public Task<IRunnerProcess> Run(string[] contextIds, string[] browsers, string scheduleId, string user, bool hidden)
        {
            var process = RunnerProcessFactory.Create("BRIBERIO.Runner process", scheduleId, user);
            RunnerProcessService.Instance.Save(process);

            var arguments = string.Join(" ",
                "\"domain=" + ObnelioApi.Instance.Domain + "\"",
                "\"token=" + ObnelioApi.Instance.Token + "\"",
                "\"uuid=" + ObnelioApi.Instance.Uuid + "\"",
                "\"contexts=" + string.Join(",", contextIds) + "\"",
                "\"browsers=" + string.Join(",", browsers) + "\"",
                "\"process=" + process.Id + "\"");

            // Off Windows the runner is a Mono program, so it is started through mono.
            var startInfo = Environment.OSVersion.Platform == PlatformID.Win32NT
                ? new ProcessStartInfo(RunnerPath, arguments)
                : new ProcessStartInfo("mono", "\"" + RunnerPath + "\" " + arguments);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = hidden;
            Process.Start(startInfo);

            return Task.FromResult<IRunnerProcess>(process);
        }

        public void Stop(string id)
        {
            var process = RunnerProcessService.Instance.Find(id).FirstOrDefault();
            if (process != null)
            {
                process.Active = false;
                // The store writes a record only when its Etag has changed.
                process.Etag = Guid.NewGuid().ToString("N");
                RunnerProcessService.Instance.Save(process);
            }
        }
    }
}
