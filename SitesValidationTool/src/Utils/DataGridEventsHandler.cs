using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BRIBERIO.Abstract;
using BRIBERIO.ViewModel.Abstractions;

namespace SitesValidationTool.Utils
{
    /// <summary>
    /// The grids' shared handlers: the grid's selection ticks the list's rows, Delete deletes the
    /// ticked rows, and a double click passes the row under the pointer to an action.
    /// </summary>
    public static class DataGridEventsHandler
    {
        public static void SelectionChanged<TList, TItem, TModel>(object sender, SelectionChangedEventArgs e)
            where TList : AbstractListViewModel<TItem, TModel>
            where TItem : AbstractListItemViewModel<TModel>, new()
            where TModel : ModelBase, new()
        {
            foreach (var item in e.AddedItems.OfType<TItem>())
                item.Selected = true;
            foreach (var item in e.RemovedItems.OfType<TItem>())
                item.Selected = false;
        }

        public static void KeyDown<TList, TItem, TModel>(object sender, KeyEventArgs e)
            where TList : AbstractListViewModel<TItem, TModel>
            where TItem : AbstractListItemViewModel<TModel>, new()
            where TModel : ModelBase, new()
        {
            var list = (sender as FrameworkElement)?.DataContext as TList;
            if (e.Key == Key.Delete && list != null)
            {
                list.Delete.Execute(null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// A double click outside the rows (header, empty space) does nothing.
        /// </summary>
        public static void DoubleClick<TItem>(object sender, MouseButtonEventArgs e, Action<TItem> action)
        {
            var element = e.OriginalSource as DependencyObject;
            while (element != null && !(element is DataGridRow))
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);

            var row = element as DataGridRow;
            if (row != null && row.Item is TItem)
                action((TItem)row.Item);
        }
    }
}
