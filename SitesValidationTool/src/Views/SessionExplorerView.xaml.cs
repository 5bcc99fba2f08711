/*
 * Code-behind for a tree of session runner nodes: it pushes the tree's selection into a
 * SessionExplorerViewModel when one is the data context, and its IViewAdapter property reads and
 * writes that data context.
 */
using System.Windows;
using System.Windows.Controls;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.ViewModel.Abstractions;
using BRIBERIO.ViewModel.SessionRunnerModule;

namespace SitesValidationTool.UI.Views
{
	/// <summary>
	///     Interaction logic for SessionExplorerView.xaml
	/// </summary>
	public partial class SessionExplorerView : UserControl, IViewAdapter
	{
		public SessionExplorerView()
		{
			InitializeComponent();
			// Subscribed once here, so every later data context assignment is written to the
			// console.
			DataContextChanged += OnDataContextChanged;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			System.Console.Write(DataContext);
		}

		private void InnerProcessTreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var vm = DataContext as SessionExplorerViewModel;

			// Any other data context is ignored; a selected item that is not a node view model
			// sets SelectedNode to null.
			if(vm != null)
				vm.SelectedNode = InnerProcessTreeView.SelectedItem as AbstractSessionRunnerNodeViewModel;
		}

		private void InnerProcessTreeView_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}

        object IViewAdapter.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
