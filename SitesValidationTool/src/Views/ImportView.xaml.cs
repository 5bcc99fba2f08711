using System.Windows;
using System.Windows.Controls;

namespace SitesValidationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for ImportView.xaml
    /// </summary>
    public partial class ImportView : UserControl
    {
        /// <summary>
        /// No DataContext is set here, so it is inherited or assigned by the host.
        /// </summary>
        public ImportView()
        {
            InitializeComponent();
        }
    }
}
