/*
 * Code-behind for ExportView; its constructor only loads the XAML layout.
 */
using BRIBERIO.Ioc;
using System.Windows;
using System.Windows.Controls;

namespace SitesValidationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for ExportView.xaml
    /// </summary>
    public partial class ExportView : UserControl
    {
        public ExportView()
        {
            InitializeComponent();
        }
    }
}
