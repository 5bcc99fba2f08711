using System.Windows.Controls;

namespace SitesValidationTool.UI.Controls {
	/// <summary>
	/// Interaction logic for ContextCandidatesCategoryView.xaml
	/// </summary>
	public partial class ContextCandidatesCategoryView {
		public ContextCandidatesCategoryView() {
			InitializeComponent();
		}
	}
}
