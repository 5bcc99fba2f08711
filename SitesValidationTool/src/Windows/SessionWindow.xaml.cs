using System;
using BRIBERIO.Abstractions.UIAbstractions;
using MahApps.Metro.Controls;

namespace SitesValidationTool.UI.Windows
{
    /// <summary>
    /// Interaction logic for SessionWindow.xaml; opened through ISessionWindow by WindowsHelper.
    /// </summary>
    public partial class SessionWindow : MetroWindow, ISessionWindow
    {
        public SessionWindow()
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
