/*
 * Code-behind for a user control whose context data grid hands its selection, double-click and key
 * events to the shared DataGridEventsHandler. Each call is typed with the context list view model,
 * the context item view model and the Context model. For double-click it also passes an action
 * that opens a titled edit window for the row it is given.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BRIBERIO.Model;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.ContextModule;
using SitesValidationTool.Utils;

namespace SitesValidationTool.UI.Grids
{
    /// <summary>
    /// Interaction logic for ContextsGrid.xaml
    /// </summary>
    public partial class ContextsGrid : UserControl
    {
        public ContextsGrid()
        {
            InitializeComponent();
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void ContextsDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGridEventsHandler.SelectionChanged<ContextListViewModel, ContextListItemViewModel, Context>(sender, e);
        }

        private void ContextsDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // DataContext is cast with as, so the editor receives null when the control is not
            // bound to a ContextListViewModel.
            DataGridEventsHandler.DoubleClick<ContextListItemViewModel>(sender, e, row => WindowsHelper.CreateContextEditor("Edit Context", row, DataContext as ContextListViewModel));
        }

        private void ContextsDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGridEventsHandler.KeyDown<ContextListViewModel, ContextListItemViewModel, Context>(sender, e);
        }

       
    }
    
}
