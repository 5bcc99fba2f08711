using System;
using BRIBERIO.Abstractions.UIAbstractions;
using MahApps.Metro.Controls;

namespace SitesValidationTool.UI.Editors
{
    /// <summary>
    /// Interaction logic for PageEditor.xaml; opened through IPageEditor by WindowsHelper.
    /// </summary>
    public partial class PageEditor : MetroWindow, IPageEditor
    {
        public PageEditor()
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
