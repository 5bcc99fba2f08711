/*
 * Code-behind for a user control whose session data grid sends selection, double-click and key
 * events to DataGridEventsHandler. The selection and key handlers are typed with
 * SessionHistoryViewModel as the list, SessionListItemViewModel as the item and Session as the
 * model.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BRIBERIO.Model;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.SessionModule;
using SitesValidationTool.Utils;

namespace SitesValidationTool.UI.Grids
{
    /// <summary>
    /// Interaction logic for SessionsGrid.xaml
    /// </summary>
    public partial class SessionsGrid : UserControl
    {
        public SessionsGrid()
        {
            InitializeComponent();
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void SessionsDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same three types must be given to KeyDown below so that both handlers work on
            // one view model shape.
            DataGridEventsHandler.SelectionChanged<SessionHistoryViewModel, SessionListItemViewModel, Session>(sender, e);
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void SessionsDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The method group is passed as is, so the session window gets only the row: no title
            // and no list view model.
            DataGridEventsHandler.DoubleClick<SessionListItemViewModel>(sender, e, WindowsHelper.CreateSessionWindow);
        }

        private void SessionsDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGridEventsHandler.KeyDown<SessionHistoryViewModel, SessionListItemViewModel, Session>(sender, e);
        }
    }
}
