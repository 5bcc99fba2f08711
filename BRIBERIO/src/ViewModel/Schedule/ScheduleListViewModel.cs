using BRIBERIO.Services;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.Abstractions;
using ScheduleModel = BRIBERIO.Model.Schedule;

namespace BRIBERIO.ViewModel.Schedule
{
    public class ScheduleListItemViewModel : AbstractListItemViewModel<ScheduleModel>
    {
    }

    /// <summary>
    /// Schedules screen; the scheduler picks saved schedules up at its next discovery.
    /// </summary>
    public class ScheduleListViewModel : AbstractListViewModel<ScheduleListItemViewModel, ScheduleModel>
    {
        public ScheduleListViewModel(ScheduleService service) : base(service)
        {
        }

        /// <summary>
        /// Adding and editing use the same editor. Only the window title depends on isNew.
        /// </summary>
        protected override void OpenEditor(ScheduleListItemViewModel item, bool isNew)
        {
            WindowsHelper.CreateScheduleEditor(isNew ? "Add schedule" : "Edit schedule", item, this);
        }
    }
}
