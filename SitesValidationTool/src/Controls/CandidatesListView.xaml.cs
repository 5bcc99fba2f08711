using System.Windows;
using System.Windows.Controls;

namespace SitesValidationTool.UI.Controls {
	/// <summary>
	/// Interaction logic for CandidatesListView.xaml
	/// </summary>
	public partial class CandidatesListView {
		/// <summary>
		/// Only loads the markup; this control has no logic of its own.
		/// </summary>
		public CandidatesListView() {
			InitializeComponent();
		}
	}
}
