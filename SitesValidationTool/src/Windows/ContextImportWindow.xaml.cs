using System;
using BRIBERIO.Abstractions.UIAbstractions;
using MahApps.Metro.Controls;

namespace SitesValidationTool.UI.Windows
{
    /// <summary>
    /// Interaction logic for ContextImportWindow.xaml; opened through IContextImportWindow by WindowsHelper.
    /// </summary>
    public partial class ContextImportWindow : MetroWindow, IContextImportWindow
    {
        public ContextImportWindow()
        {
            InitializeComponent();
            Closed += (sender, args) => OnClosing?.Invoke(this, args);
        }

        /// <summary>
        /// Called after the window has closed.
        /// </summary>
        public EventHandler OnClosing { get; set; }
    }
}
