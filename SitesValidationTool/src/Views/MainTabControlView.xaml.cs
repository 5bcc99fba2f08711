/*
 * Loads the main tab layout and binds it to the UserViewModel resolved from the IoC container. It
 * exposes that DataContext through IViewAdapter, so other code can read it or replace it.
 */
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Ioc;
using BRIBERIO.ViewModel.Auth;
using System.Windows.Controls;

namespace SitesValidationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for MainTabControlView.xaml
    /// </summary>
    public partial class MainTabControlView : UserControl, IViewAdapter
    {
        public MainTabControlView()
        {
            InitializeComponent();

            // The view model comes from the container, not from this class, so its lifetime
            // follows the container's registration.
            this.DataContext = IocCore.Instance.Resolve<UserViewModel>();

        }

        #region IViewAdapter

        /// <summary>
        /// Forwards the interface property to the control's own DataContext, so a value set through
        /// IViewAdapter replaces the resolved view model.
        /// </summary>
        object IViewAdapter.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        #endregion
    }
}
