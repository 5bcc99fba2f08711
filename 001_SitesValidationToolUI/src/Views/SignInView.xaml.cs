using System.Windows;
using System.Windows.Controls;
using BRIBERIO.Abstractions.UIAbstractions;

namespace SitesValidationTool.UI.Views
{
	/// <summary>
	///     Interaction logic for SignInView.xaml
	/// </summary>
	public partial class SignInView : UserControl
	{
		/// <summary>
		/// This view sets no DataContext, so its bindings use the one inherited from the parent.
		/// </summary>
		public SignInView()
		{
			InitializeComponent();
		}
	}
}
