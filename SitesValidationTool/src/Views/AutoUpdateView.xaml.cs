/*
 * Code-behind for AutoUpdateView; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace SitesValidationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for AutoUpdateView.xaml
    /// </summary>
    public partial class AutoUpdateView : UserControl
    {
        public AutoUpdateView()
        {
            InitializeComponent();
        }
    }
}
