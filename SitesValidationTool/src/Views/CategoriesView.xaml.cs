/*
 * Code-behind for CategoriesView; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace SitesValidationTool.UI.Views
{
    public partial class CategoriesView : UserControl
    {
        public CategoriesView()
        {
            InitializeComponent();

        }
    }
}
