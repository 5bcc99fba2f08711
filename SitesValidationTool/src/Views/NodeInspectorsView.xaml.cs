/*
 * Code-behind for a user control that sets no data context of its own; the explicit IViewAdapter
 * property reads and writes the control's DataContext.
 */
using System.Windows.Controls;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.ViewModel.NodeModule;

namespace SitesValidationTool.UI.Views
{
	/// <summary>
	///     Interaction logic for NodeInspectorsView.xaml
	/// </summary>
	public partial class NodeInspectorsView : UserControl, IViewAdapter
	{
		public NodeInspectorsView()
		{
			InitializeComponent();
		}

	    object IViewAdapter.DataContext
	    {
	        get { return DataContext; }
            set { DataContext = value; }
	    }
	}
}
