/*
 * Metro settings window that implements the window adapter: Close, ShowDialog and DataContext go
 * straight to the base window. Its Closed event is re-raised through the OnClosing handler.
 */
using System.Windows;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Abstractions.UIAbstractions;
using MahApps.Metro.Controls;

namespace SitesValidationTool.UI.Windows
{
    public partial class SettingsWindow : MetroWindow, ISettingsWindow
    {
        public SettingsWindow()
        {
            InitializeComponent();
            Closed += (sender, args) => OnClosing?.Invoke(this, args);
        }

        public System.EventHandler OnClosing { get; set; }

        void IWindowAdapter.Close() => base.Close();

        bool? IWindowAdapter.ShowDialog() => base.ShowDialog();

        object IWindowAdapter.DataContext
        {
            set { this.DataContext = value; }
            get { return DataContext; }
        }
    }
}
