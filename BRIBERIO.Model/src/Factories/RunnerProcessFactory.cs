using System;

namespace BRIBERIO.Model.Factories
{
    public class RunnerProcessFactory
    {
        /// <summary>
        /// New processes start inactive, stamped with local time.
        /// </summary>
        public static RunnerProcess Create(string name, string scheduleId, string userId)
        {
            var meta = ModelFactory.Create<RunnerProcess>(name, userId);

            meta.Active = false;
            meta.ScheduleId = scheduleId;
            // Local time, not UTC.
            meta.Started = DateTime.Now;

            return meta;
        }
    }
}
