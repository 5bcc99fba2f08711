using System;
using BRIBERIO.Abstractions.UIAbstractions;
using MahApps.Metro.Controls;

namespace SitesValidationTool.UI.Editors
{
    /// <summary>
    /// Interaction logic for ContextEditor.xaml; opened through IContextEditor by WindowsHelper.
    /// </summary>
    public partial class ContextEditor : MetroWindow, IContextEditor
    {
        public ContextEditor()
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
