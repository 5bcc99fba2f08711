/*
 * Code-behind whose data context is a UserViewModel resolved from the IocCore container when the
 * control is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.ViewModel.Auth;

namespace SitesValidationTool.UI.Views
{
	/// <summary>
	///     Interaction logic for UserView.xaml
	/// </summary>
	public partial class UserView : UserControl
	{
		public UserView()
		{
			InitializeComponent();

            this.DataContext = IocCore.Instance.Resolve<UserViewModel>();
		}
	}
}
