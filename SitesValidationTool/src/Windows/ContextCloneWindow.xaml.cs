using System;
using BRIBERIO.Abstractions.UIAbstractions;
using MahApps.Metro.Controls;

namespace SitesValidationTool.UI.Windows
{
    /// <summary>
    /// Interaction logic for ContextCloneWindow.xaml; opened through IContextCloneWindow by WindowsHelper.
    /// </summary>
    public partial class ContextCloneWindow : MetroWindow, IContextCloneWindow
    {
        public ContextCloneWindow()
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
