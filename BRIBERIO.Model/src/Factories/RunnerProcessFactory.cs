/*
 * Creates an inactive RunnerProcess tied to a schedule id, with Started set to the local time at
 * the moment of creation.
 */
using System;

namespace BRIBERIO.Model.Factories
{
    public class RunnerProcessFactory
    {
        public static RunnerProcess Create(string name, string scheduleId, string userId)
        {
            var process = ModelFactory.Create<RunnerProcess>(name, userId);

            process.Active = false;
            process.ScheduleId = scheduleId;
            process.Started = DateTime.Now;

            return process;
        }
    }
}
