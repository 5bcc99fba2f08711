/*
 * Code-behind that binds a site list view model over the shared SiteService instance at
 * construction; the IViewAdapter property reads and can replace that data context.
 */
using System.Windows.Controls;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.SiteModule;

namespace SitesValidationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for SitesView.xaml
    /// </summary>
    public partial class SitesView : UserControl, IViewAdapter
    {
        public SitesView()
        {
            InitializeComponent();
            this.DataContext = new SiteListViewModel(SiteService.Instance);
        }

        object IViewAdapter.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
