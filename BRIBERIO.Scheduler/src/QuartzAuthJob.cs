/*
 * Quartz job that logs the configured domain and calls the API singleton's Auth only when domain,
 * token and uuid are all set; QuartzScheduler fires it every minute on its service scheduler.
 */
using Quartz;
using BRIBERIO.API.XLOOAPI;
using BRIBERIO.Utils;
using BRIBERIO.Utils.Nlog;
using System;
using System.Threading.Tasks;

namespace BRIBERIO.Scheduler
{
    public class QuartzAuthJob : IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {

            LogsManager.I<QuartzAuthJob>("auth with " + ObnelioApi.Instance.Domain);

            if (!string.IsNullOrEmpty(ObnelioApi.Instance.Domain) && !string.IsNullOrEmpty(ObnelioApi.Instance.Token) && !string.IsNullOrEmpty(ObnelioApi.Instance.Uuid))
            {
                await ObnelioApi.Instance.Auth();
            }
        }
    }
}
