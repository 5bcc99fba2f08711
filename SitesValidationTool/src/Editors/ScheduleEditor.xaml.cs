using System;
using BRIBERIO.Abstractions.UIAbstractions;
using MahApps.Metro.Controls;

namespace SitesValidationTool.UI.Editors
{
    /// <summary>
    /// Interaction logic for ScheduleEditor.xaml; opened through IScheduleEditor by WindowsHelper.
    /// </summary>
    public partial class ScheduleEditor : MetroWindow, IScheduleEditor
    {
        public ScheduleEditor()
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
