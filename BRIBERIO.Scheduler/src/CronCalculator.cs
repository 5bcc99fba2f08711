using Quartz;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.Schedule;
using System;

namespace BRIBERIO.Scheduler
{
    public class CronCalculator : ICronCalculator
    {
        public bool IsValid(string cron)
        {
            // A null expression is checked as an empty string, so a missing cron reads as invalid
            // instead of throwing.
            cron = cron ?? "";
            return CronExpression.IsValidExpression(cron);
        }

        public DateTime NextFire(DateTime from, string cron)
        {
            var cron_expression = new CronExpression(cron);

            var next_timezone_offset = cron_expression.GetNextValidTimeAfter(from);

            if (next_timezone_offset != null)
            {
                var next = next_timezone_offset.Value.DateTime.ToLocalTime();
                return next;
            }

            // DateTime.MinValue means the expression has no fire time after the given moment.
            return DateTime.MinValue;
        }
    }
}
