using System.Windows.Controls;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.ValidatorModule;

namespace SitesValidationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for ValidatorsView.xaml
    /// </summary>
    public partial class ValidatorsView : UserControl
    {
        public ValidatorsView()
        {
            InitializeComponent();
            // Each view gets its own ValidatorListViewModel over the shared ValidatorService
            // instance.
            this.DataContext = new ValidatorListViewModel(ValidatorService.Instance);
        }
    }
}
