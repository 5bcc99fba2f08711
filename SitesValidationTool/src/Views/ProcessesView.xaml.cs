/*
 * Code-behind that gives the control a process list view model over the shared
 * RunnerProcessService instance at construction; it has no IViewAdapter property.
 */
using System.Windows;
using System.Windows.Controls;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.ViewModel.Process;

namespace SitesValidationTool.UI.Views
{
	/// <summary>
	///     Interaction logic for ProcessesView.xaml
	/// </summary>
	public partial class ProcessesView : UserControl
	{
        public ProcessesView()
        {
            InitializeComponent();
            this.DataContext = new ProcessListViewModel(RunnerProcessService.Instance);
        }
	}
}
