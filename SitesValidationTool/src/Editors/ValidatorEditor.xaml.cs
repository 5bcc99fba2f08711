/*
 * Puts a MahApps Metro window behind IValidatorEditor; the explicit IWindowAdapter members call
 * straight through to the base window, and a closed window calls the OnClosing delegate if one was
 * assigned.
 */
using MahApps.Metro.Controls;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Abstract.UI;

namespace SitesValidationTool.UI.Editors
{
    /// <summary>
    /// Interaction logic for ValidatorEditor.xaml
    /// </summary>
    public partial class ValidatorEditor : MetroWindow, IValidatorEditor
    {
        public ValidatorEditor()
        {
            InitializeComponent();
            Closed += OnClosed;
        }


        public System.EventHandler OnClosing { get; set; }

        private void OnClosed(object sender, System.EventArgs eventArgs)
        {
            if (OnClosing != null)
            {
                // The window itself is passed as sender, along with the unchanged event args from
                // Closed.
                OnClosing(this, eventArgs);                
            }
        }

        void IWindowAdapter.Close()
        {
            base.Close();
        }

        bool? IWindowAdapter.ShowDialog()
        {
           return base.ShowDialog();
        }

        object IWindowAdapter.DataContext { get { return base.DataContext; } set { base.DataContext = value; } }
    }
}
