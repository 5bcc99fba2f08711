/*
 * Holds a schedule's settings: context names, browsers, an active flag, a cron string with start
 * and end bounds, a repeat count, the last and next fire times, and stored credentials.
 */
using BRIBERIO.Abstract;
using System;
using System.Collections.Generic;

namespace BRIBERIO.Model
{
    public class Schedule : BRIBERIO.Abstract.ModelBase
    {
        /// <summary>
        /// Leaves Contexts and Browsers null; ScheduleBuilder.Create fills them, but it does not
        /// set AppointmentLength.
        /// </summary>
        public Schedule()
        {
        }

        public List<string> Contexts { get; set; }

        public List<Browser> Browsers { get; set; }

        public bool Active { get; set; }

        public DateTime LastFire { get; set; }

        public int RepeatCount { get; set; }

        public DateTime NextFire { get; set; }

        public DateTime StartAt { get; set; }

        public string CronExpression { get; set; }

        public DateTime EndAt { get; set; }

        public int AppointmentLength { get; set; }

        public string Domain { get; set; }
        public string Login { get; set; }
        public string ProtectedPassword { get; set; }

    }
}
