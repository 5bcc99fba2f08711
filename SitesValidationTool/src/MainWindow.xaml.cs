using BRIBERIO.Ioc;
using BRIBERIO.ViewModel;
using BRIBERIO.ViewModel.Auth;
using MahApps.Metro.Controls;
using SitesValidationTool.UI.Views;

namespace SitesValidationTool.UI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainWindowViewModel();

            // Sign-in comes first; a successful sign-in runs the setup action, which opens the tabs.
            var user = IocCore.Instance.Resolve<UserViewModel>();
            MainContent.Content = new SignInView
            {
                DataContext = new SigninInViewModel(user, () => Dispatcher.Invoke(() => MainContent.Content = new MainTabControlView()))
            };
        }
    }
}
