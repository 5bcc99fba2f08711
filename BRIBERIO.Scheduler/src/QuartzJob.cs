/*
 * Runs one stored schedule when its trigger fires: reads the schedule's fields from the job data
 * map, starts a runner process, stamps last and next fire times on the schedule record, then
 * blocks until the process record is gone. Process is shared with Interrupt, which stops that
 * process by id when the job's token is cancelled.
 */
using Quartz;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Schedule;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Utils;
using BRIBERIO.Utils.Nlog;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BRIBERIO.Scheduler
{
    public class QuartzJob : IJob, IRunnerJob
    {
        /// <summary>
        /// Null before the run starts or once its record is gone; Interrupt then does nothing.
        /// </summary>
        public IRunnerProcess Process { get; set; }

        /// <summary>
        /// Resolved once from the IoC container and shared by every job instance.
        /// </summary>
        private static IServiceImpl serviceImpl = BRIBERIO.Ioc.IocCore.Instance.Resolve<IServiceImpl>();
        private static ICronCalculator _calculator = BRIBERIO.Ioc.IocCore.Instance.Resolve<ICronCalculator>();

        public void Interrupt()
        {
            try
            {
                if (Process != null)
                {
                    serviceImpl.Stop(Process.Id);
                }
            }
            catch (Exception e)
            {
                // Errors are logged, not thrown back into the cancellation that called this.
                LogsManager.E<QuartzJob>("interruption error", e);
            }
        }
        public async Task Execute(IJobExecutionContext context)
        {
            // Quartz 3 has no IInterruptableJob: interrupting the job cancels its token, which stops the run.
            context.CancellationToken.Register(Interrupt);
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                LogsManager.I<QuartzJob>("execute job with jobdatamap: " + context.JobDetail.JobDataMap.ToJson());

                var id = context.JobDetail.JobDataMap["id"].ToString();
                // Keys match those QuartzScheduler.Schedule puts in the map; if contexts or
                // browsers is not a List, the as-cast gives null and the Run call fails, landing
                // in the catch below.
                var contexts = context.JobDetail.JobDataMap["contexts"] as System.Collections.Generic.List<string>;
                var browsers = context.JobDetail.JobDataMap["browsers"] as System.Collections.Generic.List<Browser>;
                var user = context.JobDetail.JobDataMap["user"].ToString();
                var cron = context.JobDetail.JobDataMap["cron"]?.ToString();

                LogsManager.I<QuartzJob>("starting process");

                this.Process = await serviceImpl.Run(contexts.ToArray(), browsers.Select(x => x.Name).ToArray(), id, user,false);

                LogsManager.I<QuartzJob>("process is started");

                if(!String.IsNullOrEmpty(id))
                {
                    var model = BRIBERIO.Services.ScheduleService.Instance.Find(id).FirstOrDefault();
                    if (model != null)
                    {
                        model.LastFire = DateTime.Now;
                        // With an empty cron (a repeat-count schedule) the trigger's next fire time
                        // is stored.
                        model.NextFire = string.IsNullOrEmpty(cron) ? (context.NextFireTimeUtc?.LocalDateTime ?? DateTime.MinValue) : _calculator.NextFire(DateTime.Now, cron);
                        // The store writes a record only when its Etag has changed.
                        model.Etag = Guid.NewGuid().ToString("N");

                        BRIBERIO.Services.ScheduleService.Instance.Save(model);
                    }                    
                }

                // This loop polls once a minute and ends when the runner has deleted its record,
                // which it does when the run ends.
                while (this.Process != null)
                {
                    LogsManager.I<QuartzJob>("waiting for process");

                    // The pool thread stays blocked for the whole wait, so on the one-thread
                    // default scheduler no other schedule runs until this one ends.
                    Thread.Sleep(60000);
                    this.Process = BRIBERIO.Services.RunnerProcessService.Instance.Find(this.Process.Id).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so Quartz sees the job as completed.
                LogsManager.E<QuartzJob>("execution error", e);
            }
            finally
            {
                sw.Stop();
                LogsManager.I<QuartzJob>("job is done in " + sw.Elapsed);
            }
        }
    }
}
