using System.Windows;
using System.Windows.Controls;

namespace SitesValidationTool.UI.Controls {
	/// <summary>
	/// Interaction logic for ContextElementsMess.xaml
	/// </summary>
	public partial class ContextElementsMess {
		/// <summary>
		/// Only loads the markup; this control has no logic of its own.
		/// </summary>
		public ContextElementsMess() {
			InitializeComponent();
		}
	}
}
