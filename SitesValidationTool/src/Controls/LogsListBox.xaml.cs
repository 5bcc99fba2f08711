/*
 * Loads the log list's layout and publishes the most recently constructed instance through the
 * static Instance property.
 */
using System.Windows.Controls;

namespace SitesValidationTool.UI.Controls {
	/// <summary>
	/// Interaction logic for LogsListBox.xaml
	/// </summary>
	public partial class LogsListBox {
	    public static LogsListBox Instance { get; set; }
        
        public LogsListBox() {
			InitializeComponent();
		    Instance = this;
		}
	}
}
