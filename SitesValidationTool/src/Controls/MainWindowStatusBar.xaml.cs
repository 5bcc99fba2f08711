/*
 * Loads the status bar layout and binds it to the view model that the shared StatusBarManager
 * instance returns.
 */
using System.Windows.Controls;
using BRIBERIO.ViewModel;

namespace SitesValidationTool.UI.Controls {
	/// <summary>
	/// Interaction logic for MainWindowStatusBar.xaml
	/// </summary>
	public partial class MainWindowStatusBar {
		public MainWindowStatusBar() {
			InitializeComponent();
			DataContext = BRIBERIO.ViewModel.StatusBarManager.Instance.GetStatusBarViewModel();

		}
	}
}
