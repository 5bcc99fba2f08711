/*
 * Starts a run for given contexts and browsers, optionally hidden, and returns its runner process.
 * Stop takes an id.
 */
using System.Threading.Tasks;
using System.Web;
using BRIBERIO.Common;

namespace BRIBERIO.Abstract.API
{
    public interface IServiceImpl
    {
        string UserId { get; set; }
        Task<Schedule.IRunnerProcess> Run(string[] contextIds, string[] browsers, string scheduleId, string user, bool hidden);
        void Stop(string id);
    }
}
