/*
 * Loads the tree view's layout and subscribes to DataContextChanged with a handler whose body
 * takes no action.
 */
using System.Windows;
using System.Windows.Controls;
using BRIBERIO.Model;

namespace SitesValidationTool.UI.Controls {
	/// <summary>
	/// Interaction logic for ContextTreeView.xaml
	/// </summary>
	public partial class ContextTreeView {
		public ContextTreeView() {
			InitializeComponent();
            this.DataContextChanged += OnDataContextChanged;
		}

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) 
        {
        }
    }
}
