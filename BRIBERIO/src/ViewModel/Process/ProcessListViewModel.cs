using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.Process
{
    public class ProcessListItemViewModel : AbstractListItemViewModel<RunnerProcess>
    {
    }

    /// <summary>
    /// Runner processes with their progress. Deleting a process makes its runner stop at its next
    /// progress report, when it no longer finds its record.
    /// </summary>
    public class ProcessListViewModel : AbstractListViewModel<ProcessListItemViewModel, RunnerProcess>
    {
        public ProcessListViewModel(RunnerProcessService service) : base(service)
        {
        }
    }
}
