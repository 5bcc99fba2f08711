/*
 * Wraps a MahApps Metro window behind ISiteEditor: explicit IWindowAdapter members forward Close,
 * ShowDialog and DataContext to the base window, and the window's Closed event is relayed to a
 * settable OnClosing handler.
 */
using System.Windows;
using MahApps.Metro.Controls;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Abstract.UI;

namespace SitesValidationTool.UI.Editors
{
    /// <summary>
    /// Interaction logic for SiteEditor.xaml
    /// </summary>
    public partial class SiteEditor: MetroWindow, ISiteEditor
    {
        public SiteEditor()
        {
            InitializeComponent();
            Closed += OnClosed;
        }


        public System.EventHandler OnClosing { get; set; }

        private void OnClosed(object sender, System.EventArgs eventArgs)
        {
            // The handler is read only when Closed fires, so it can be set any time before then;
            // if it is unset, nothing is relayed.
            if (OnClosing != null)
            {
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
