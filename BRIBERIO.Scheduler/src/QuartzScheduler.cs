/*
 * Manages two in-memory Quartz schedulers: a one-thread scheduler for stored schedules and a
 * ten-thread one for system jobs. The constructor builds both and registers the minute-by-minute
 * discovery and auth jobs on the second; Start must then be called before anything fires. Each
 * discovery run calls DiscoverSchedules, which turns every stored Schedule into a QuartzJob with a
 * trigger keyed by the schedule id, replacing any earlier job and trigger of that id, or removes
 * the trigger once the end date has passed.
 */
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using Quartz.Util;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Schedule;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Utils;
using BRIBERIO.Utils.Nlog;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace BRIBERIO.Scheduler
{
    public class QuartzScheduler : BRIBERIO.Abstract.Schedule.IScheduler
    {
        /// <summary>
        /// Runs QuartzJob instances for stored schedules; it has one thread, so these run one at a
        /// time.
        /// </summary>
        private Quartz.IScheduler _scheduler;

        /// <summary>
        /// Runs the discovery and auth jobs.
        /// </summary>
        private Quartz.IScheduler _serviceScheduler;

        public QuartzScheduler()
        {
            _scheduler = getScheduler("BRIBERIO.Scheduler.DefaultScheduler",1);
            _serviceScheduler = getScheduler("BRIBERIO.Scheduler.SystemScheduler",10);            

            scheduleDiscovery();
            scheduleAuth();
        }

        /// <summary>
        /// Builds a scheduler with a RAM job store, so jobs and triggers live only in memory; id
        /// names the instance and threads sizes its pool. The factory keeps schedulers by name, so
        /// the two distinct ids give two separate schedulers. The misfire threshold is 60000 ms, so
        /// a trigger late by more than a minute counts as misfired.
        /// </summary>
        private Quartz.IScheduler getScheduler(string id, int threads)
        {
            NameValueCollection props = new NameValueCollection
              {
                { "quartz.threadPool.type", "Quartz.Simpl.SimpleThreadPool, Quartz" },
                { "quartz.scheduler.instanceName", id },
                { "quartz.scheduler.instanceId", id },
                { "quartz.threadPool.threadPriority", "Normal" },
                { "quartz.jobStore.misfireThreshold", "60000" },
                { "quartz.jobStore.type", "Quartz.Simpl.RAMJobStore, Quartz" },
                { "quartz.threadPool.threadCount", threads+"" },
                { "org.quartz.scheduler.idleWaitTime", "60000" },
                { "org.quartz.scheduler.batchTriggerAcquisitionMaxCount", threads+"" },
                { "org.quartz.scheduler.batchTriggerAcquisitionFireAheadTimeWindow", threads+"" },
              };

            StdSchedulerFactory factory = new StdSchedulerFactory(props);

            // Blocks on the async factory call; the scheduler is not started here.
            return factory.GetScheduler().Result;
        }

        private void scheduleDiscovery()
        {
            IJobDetail job = JobBuilder.Create<QuartzDiscoveryJob>()
                                               .Build();

            // Priority 999 lets this trigger go first when it fires together with others on the
            // same scheduler.
            ITrigger trigger = TriggerBuilder.Create()
                                          .StartNow()
                                          .WithPriority(999)
                                          .WithSchedule(SimpleScheduleBuilder.Create()
                                             .RepeatForever()
                                             .WithIntervalInMinutes(1))
                                          .Build();

            _serviceScheduler.ScheduleJob(job, trigger).Wait();
        }

        public void DiscoverSchedules()
        {
            var schedules = BRIBERIO.Services.ScheduleService.Instance.GetItems();

            LogsManager.I<QuartzScheduler>(schedules.Count + " schedules found");

            foreach(var schedule in schedules)
            {
                // Each schedule is handled on its own, so one bad entry is logged and the rest
                // still get scheduled.
                addSchedule(schedule);
            }
        }

        void addSchedule(Schedule schedule)
        {
            try
            {
                Schedule(schedule);
            }
            catch(Exception e)
            {
                LogsManager.E<QuartzScheduler>("schedule job error", e);
            }
        }

        /// <summary>
        /// Discovery calls this for every stored schedule each minute; because the job and trigger
        /// take the schedule id as identity and replace is true below, each call overwrites the
        /// earlier job and trigger rather than adding another.
        /// </summary>
        public void Schedule(Schedule schedule)
        {
            JobDataMap map = new JobDataMap();
            // These keys are the ones QuartzJob.Execute reads back.
            map.Add("id", schedule.Id);
            map.Add("contexts", schedule.Contexts);
            map.Add("browsers", schedule.Browsers);
            map.Add("user", schedule.UserId);
            map.Add("cron", schedule.CronExpression);

            IJobDetail jobDetail = JobBuilder.Create<QuartzJob>()
                                               .SetJobData(map)
                                               .WithIdentity(schedule.Id)
                                               .Build();

            TriggerBuilder tb= TriggerBuilder.Create()
                                          .WithIdentity(schedule.Id, "triggers")
                                          .StartNow()
                                          .WithSchedule(this.ScheduleOptions(schedule));

            // Example: a StartAt an hour ago with an EndAt tomorrow starts at once; a StartAt
            // tomorrow, or an EndAt not after StartAt, keeps StartAt as the start.
            if(schedule.StartAt < DateTime.Now && schedule.EndAt > schedule.StartAt)
            {
                tb.StartNow();
            } else
            {
                tb.StartAt(schedule.StartAt);
            }

            // An end date is set only while it is still in the future; once it has passed, the
            // schedule's trigger is removed and nothing is scheduled.
            if(schedule.EndAt > DateTime.Now)
            {
                tb.EndAt(schedule.EndAt);
            } else
            {
                _scheduler.UnscheduleJob(new TriggerKey(schedule.Id, "triggers")).Wait();
                return;
            }

            ITrigger trigger = tb.Build();
            
            LogsManager.I<QuartzScheduler>("schedule with jobdatamap: " + map.ToJson() + " and trigger: " + trigger.ToJson());

            _scheduler.ScheduleJob(jobDetail, new HashSet<ITrigger>() { trigger },true).Wait();            

            LogsManager.I<QuartzScheduler>("scheduled or replaced");
        }

        private IScheduleBuilder ScheduleOptions(Schedule schedule)
        {
            if (!string.IsNullOrEmpty(schedule.CronExpression))
            {
                // After a misfire the trigger fires once right away, then keeps to the cron times.
                return CronScheduleBuilder
                    .CronSchedule(schedule.CronExpression)                           
                    .WithMisfireHandlingInstructionFireAndProceed();
            }
            else
            {
                // Ignoring misfires means missed fires run as soon as the scheduler can, then the
                // one-minute cadence resumes.
                SimpleScheduleBuilder b= SimpleScheduleBuilder
                    .Create()
                    .WithIntervalInMinutes(1)
                    .WithMisfireHandlingInstructionIgnoreMisfires();
                // Quartz repeat count is added to the first fire, so 3 gives 4 runs; zero or less
                // means repeat forever. Runs are a minute apart, as discovery and auth are.
                if(schedule.RepeatCount>0)
                {
                    b.WithRepeatCount(schedule.RepeatCount);
                } else
                {
                    b.RepeatForever();
                }

                return b;
            }
        }

        public void Start()
        {            
            LogsManager.I<QuartzScheduler>("start schedulers");
            // Both calls block until started; the jobs registered in the constructor begin firing
            // from here.
            _scheduler.Start().Wait();
            _serviceScheduler.Start().Wait();

            LogsManager.I<QuartzScheduler>("schedulers are started");
        }

        /// <summary>
        /// Shutdown(false) returns without waiting for running jobs to finish; a scheduler not yet
        /// started is left alone.
        /// </summary>
        public void Shutdown()
        {            
            LogsManager.I<QuartzScheduler>("shutdowning schedulers");

            if(_scheduler != null && _scheduler.IsStarted)
            {
                _scheduler.Shutdown(false).Wait();
            }

            if(_serviceScheduler != null && _serviceScheduler.IsStarted)
            {
                _serviceScheduler.Shutdown(false).Wait();
            }

            LogsManager.I<QuartzScheduler>("schedulers are shutdowned");
        }

        void scheduleAuth()
        {
            // Same trigger setup as discovery, on the service scheduler: it fires now and then
            // every minute.
            IJobDetail job = JobBuilder.Create<QuartzAuthJob>()
                                               .Build();

            ITrigger trigger = TriggerBuilder.Create()
                                          .StartNow()
                                          .WithPriority(999)
                                          .WithSchedule(SimpleScheduleBuilder.Create()
                                             .RepeatForever()
                                             .WithIntervalInMinutes(1))
                                          .Build();

            _serviceScheduler.ScheduleJob(job, trigger).Wait();
        }
    }
}
