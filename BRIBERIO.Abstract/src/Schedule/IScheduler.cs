/*
 * Contract for a scheduler that discovers schedules, starts and shuts down.
 */
namespace BRIBERIO.Abstract.Schedule
{
    public interface IScheduler
    {
        void DiscoverSchedules();

        void Start();

        void Shutdown();
    }
}
