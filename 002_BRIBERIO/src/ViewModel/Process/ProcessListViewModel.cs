using System.Windows.Input;
using BRIBERIO.Model;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.Process
{
    public class ProcessListItemViewModel : AbstractListItemViewModel<RunnerProcess>
    {
    }

    /// <summary>
    /// Runner processes with their progress. Runners write their progress from other processes,
    /// which raises no invalidation here, so Refresh reloads the list. Deleting a process makes its
    /// runner stop at its next progress report, when it no longer finds its record.
    /// </summary>
    public class ProcessListViewModel : AbstractListViewModel<ProcessListItemViewModel, RunnerProcess>
    {
        public ProcessListViewModel(RunnerProcessService service) : base(service)
        {
            Refresh = new DelegateCommand(RefreshList);
        }

        public ICommand Refresh { get; set; }
    }
}
