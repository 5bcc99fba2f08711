/*
 * Handles a DataGrid double-click by passing the selected row, cast to T, to the caller's action,
 * but only when the pointer is over a cell.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using BRIBERIO.Common.Utils;
using BRIBERIO.MVVM;

namespace SitesValidationTool.Utils
{
    public class DataGridClicker
    {
        public static void DoubleClick<T>(object sender, MouseButtonEventArgs e, Action<T> action) where T : BindableBase
        {
            var element = e.MouseDevice.DirectlyOver;
            var cell = ChildsHelper.FindVisualParent<DataGridCell>(element as System.Windows.FrameworkElement);
            if (cell != null)
            {
                var dataGrid = sender as DataGrid;
                // Clicks with several rows selected, and items that are not a T, do nothing.
                if (dataGrid != null && dataGrid.SelectedItems != null && dataGrid.SelectedItems.Count == 1)
                {
                    var selectedItem = dataGrid.SelectedItem as T;
                    if (selectedItem != null)
                        action.Invoke(selectedItem);
                }
            }
        }
    }
}
