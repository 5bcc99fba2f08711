/*
 * Loads the contexts view and binds it to a new ContextListViewModel built on the shared
 * ContextService instance.
 */
using BRIBERIO.Services;
using BRIBERIO.ViewModel.ContextModule;
using System.Windows.Controls;

namespace SitesValidationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for ContextsView.xaml
    /// </summary>
    public partial class ContextsView : UserControl
    {
        public ContextsView()
        {
            InitializeComponent();

            // Each ContextsView gets its own view model, while all of them share the one service.
            this.DataContext = new ContextListViewModel(ContextService.Instance);
        }
    }
}
