/*
 * Tracks one run tied to a schedule id, with its progress, its start time and an active flag.
 */
using System;
using BRIBERIO.Abstract.Schedule;

namespace BRIBERIO.Model
{
    public class RunnerProcess : BRIBERIO.Abstract.ModelBase, IRunnerProcess
    {
        public double Progress { get; set; }

        public DateTime Started { get; set; }

        public bool Active { get; set; }

        public string ScheduleId { get; set; }

        /// <summary>
        /// The explicit IRunnerProcess.Id reads and writes the inherited Id, so both names share
        /// one value.
        /// </summary>
        string IRunnerProcess.Id
        {
            get
            {
                return this.Id;
            }
            set
            {
                this.Id = value;
            }
        }
    }
}
