/*
 * Quartz job that resolves the application's scheduler from the IoC container and has it
 * rediscover stored schedules; QuartzScheduler fires it every minute, so stored schedules are
 * re-registered each minute.
 */
using Quartz;
using BRIBERIO.Abstract.Schedule;
using BRIBERIO.Ioc;
using BRIBERIO.Utils;
using BRIBERIO.Utils.Nlog;
using System.Threading.Tasks;

namespace BRIBERIO.Scheduler
{
    public class QuartzDiscoveryJob : IJob
    {
        public Task Execute(IJobExecutionContext context)
        {
            LogsManager.I<QuartzDiscoveryJob>("discovery");

            BRIBERIO.Abstract.Schedule.IScheduler impl = BRIBERIO.Ioc.IocCore.Instance.Resolve<BRIBERIO.Abstract.Schedule.IScheduler>();
            impl.DiscoverSchedules();
            return Task.CompletedTask;
        }
    }
}
