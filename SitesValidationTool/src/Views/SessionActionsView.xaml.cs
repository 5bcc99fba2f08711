using System.Windows;
using System.Windows.Controls;

namespace SitesValidationTool.UI.Views
{
	/// <summary>
	///     Interaction logic for SessionActionsView.xaml
	/// </summary>
	public partial class SessionActionsView : UserControl
	{
		/// <summary>
		/// This view sets no DataContext, so its bindings use the one inherited from the parent.
		/// </summary>
		public SessionActionsView()
		{
			InitializeComponent();
		}
	}
}
