/*
 * Links a scheduled job to the runner process it holds.
 */
namespace BRIBERIO.Abstract.Schedule
{
    public interface IRunnerJob
    {
        IRunnerProcess Process { get; set; }
    }
}
