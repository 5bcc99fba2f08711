using MahApps.Metro.Controls;

namespace SitesValidationTool.UI.Controls {
	/// <summary>
	/// Interaction logic for ContextToolBoxFlyOut.xaml
	/// </summary>
	public partial class ContextToolBoxFlyOut {
		/// <summary>
		/// Only loads the markup; this flyout has no logic of its own.
		/// </summary>
		public ContextToolBoxFlyOut() {
			InitializeComponent();
		}
	}
}
