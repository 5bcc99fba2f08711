using System.Windows.Controls;

namespace SitesValidationTool.UI.Views
{
	/// <summary>
	///     Interaction logic for SplashView.xaml
	/// </summary>
	public partial class SplashView : UserControl
	{
		/// <summary>
		/// This view sets no DataContext, so its bindings use the one inherited from the parent.
		/// </summary>
		public SplashView()
		{
			InitializeComponent();
		}
	}
}
