/*
 * Checks cron strings and uses Quartz's cron parser to compute the next fire time after a given
 * moment, in local time.
 */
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
            // A null cron is checked as an empty string.
            cron = cron ?? "";
            return CronExpression.IsValidExpression(cron);
        }

        public DateTime NextFire(DateTime from, string cron)
        {
            var expression = new CronExpression(cron);

            var nextFire = expression.GetNextValidTimeAfter(from);

            if (nextFire != null)
            {
                return nextFire.Value.DateTime.ToLocalTime();
            }

            // MinValue marks that no later fire time exists.
            return DateTime.MinValue;
        }
    }
}
