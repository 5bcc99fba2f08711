using System.Windows;
using System.Windows.Controls;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.ViewModel.Auth;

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

		/// <summary>
		/// On success the view model's setup action opens the program; a refusal is shown here.
		/// </summary>
		private async void SignIn_OnClick(object sender, RoutedEventArgs e)
		{
			var viewModel = DataContext as SigninInViewModel;
			if (viewModel == null)
				return;
			var response = await viewModel.SigningIn();
			if (string.IsNullOrEmpty(response.token))
				MessageBox.Show(response.error_message);
		}
	}
}
