/*
 * Forwards the process grid's selection and key events from ProcessesGrid.xaml to the shared
 * DataGridEventsHandler, typed with the process list view model, its item view model and
 * RunnerProcess; double-clicking a row opens nothing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BRIBERIO.Model;
using BRIBERIO.ViewModel.Process;
using SitesValidationTool.Utils;

namespace SitesValidationTool.UI.Grids
{
    /// <summary>
    /// Interaction logic for ProcessesGrid.xaml
    /// </summary>
    public partial class ProcessesGrid : UserControl
    {
        public ProcessesGrid()
        {
            // Loads the XAML and attaches the event handlers named there.
            InitializeComponent();
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void ProcessDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // KeyDown below gets the same three type arguments, so both handlers treat rows as the
            // same item and model types.
            DataGridEventsHandler.SelectionChanged<ProcessListViewModel, ProcessListItemViewModel, RunnerProcess>(sender, e);
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void ProcessDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// PreviewKeyDown tunnels, so keys reach this handler before the DataGrid's own handling.
        /// </summary>
        private void ProcessDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGridEventsHandler.KeyDown<ProcessListViewModel, ProcessListItemViewModel, RunnerProcess>(sender, e);
        }
    }
}
