/*
 * Code-behind for a user control whose page data grid forwards selection, double-click and key
 * events to DataGridEventsHandler, typed with the page list and item view models. The Page alias
 * picks the model type over the WPF Page control from System.Windows.Controls. Double-click hands
 * over an action that builds an edit window for a row.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BRIBERIO.Model;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.PageModule;
using SitesValidationTool.Utils;
using Page = BRIBERIO.Model.Page;

namespace SitesValidationTool.UI.Grids
{
    /// <summary>
    /// Interaction logic for PagesGrid.xaml
    /// </summary>
    public partial class PagesGrid : UserControl
    {
        public PagesGrid()
        {
            InitializeComponent();
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void PagesDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGridEventsHandler.SelectionChanged<PageListViewModel, PageListItemViewModel, Page>(sender, e);
        }

        private void PagesDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The list view model comes from the as cast, so it is null when DataContext is
            // anything else.
            DataGridEventsHandler.DoubleClick<PageListItemViewModel>(sender, e, row => WindowsHelper.CreatePageEditor("Edit Page", row, DataContext as PageListViewModel));
        }

        private void PagesDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGridEventsHandler.KeyDown<PageListViewModel, PageListItemViewModel, Page>(sender, e);
        }
    }
   
}
