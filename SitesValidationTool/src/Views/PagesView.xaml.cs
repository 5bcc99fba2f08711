/*
 * Code-behind that binds a page list view model, built over the shared PageService instance, as
 * soon as the control is created.
 */
using System.Windows.Controls;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.ViewModel.PageModule;

namespace SitesValidationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for PagesView.xaml
    /// </summary>
    public partial class PagesView : UserControl, IViewAdapter
    {
        public PagesView()
        {
            InitializeComponent();

            this.DataContext = new PageListViewModel(PageService.Instance);
        }
        /// <summary>
        /// Reading returns the view model set in the constructor until a caller replaces it.
        /// </summary>
        object IViewAdapter.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
