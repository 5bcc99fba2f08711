using System.Windows.Controls;

namespace SitesValidationTool.UI.Views
{
	/// <summary>
	///     Interaction logic for PagesToImportView.xaml
	/// </summary>
	public partial class PagesToImportView : UserControl
	{
		/// <summary>
		/// This view sets no DataContext, so its bindings use the one inherited from the parent
		/// element.
		/// </summary>
		public PagesToImportView()
		{
			InitializeComponent();
		}
	}
}
