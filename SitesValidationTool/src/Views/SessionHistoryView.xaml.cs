/*
 * Code-behind that builds one session history view model over the shared SessionService and gives
 * it to the menu and the grid.
 */
using System.Windows.Controls;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.ViewModel.SessionModule;

namespace SitesValidationTool.UI.Views
{
	/// <summary>
	///     Interaction logic for SessionHistoryView.xaml
	/// </summary>
	public partial class SessionHistoryView : UserControl, IViewAdapter
	{
		public SessionHistoryView()
		{
			InitializeComponent();

            var viewModel = new SessionHistoryViewModel(SessionService.Instance);
            // Both children get the same instance; the control's own DataContext stays unset here,
            // so the adapter property does not return it.
            SessionsMenu.DataContext = viewModel;
            SessionsGrid.DataContext = viewModel;
        }
	    object IViewAdapter.DataContext
	    {
	        get { return DataContext; }
            set { DataContext = value; }
	    }

	}
}
