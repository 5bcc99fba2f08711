/*
 * Code-behind that sets the control's data context to a schedule list view model built over the
 * shared ScheduleService instance.
 */
using System.Windows.Controls;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Schedule;

namespace SitesValidationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for SchedulerView.xaml
    /// </summary>
    public partial class SchedulerView : UserControl
    {
        public SchedulerView()
        {
            InitializeComponent();
            this.DataContext = new ScheduleListViewModel(ScheduleService.Instance);
        }
    }
}
