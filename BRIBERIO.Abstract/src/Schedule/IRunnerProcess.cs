/*
 * State of one run: its id, progress, start time, active flag and owning schedule id.
 */
using System;

namespace BRIBERIO.Abstract.Schedule
{
    public interface IRunnerProcess
    {
        string Id { get; set; }

        double Progress { get; set; }

        DateTime Started { get; set; }

        bool Active { get; set; }

        string ScheduleId { get; set; }
    }
}
