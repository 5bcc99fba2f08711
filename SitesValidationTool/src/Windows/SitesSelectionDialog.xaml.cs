/*
 * Metro dialog for picking sites that implements the window adapter. Close, ShowDialog and
 * DataContext go straight to the base window, and Closed is re-raised through OnClosing.
 */
using System;
using System.Windows;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Abstractions.UIAbstractions;
using MahApps.Metro.Controls;


namespace SitesValidationTool.UI.Windows
{
    public partial class SitesSelectionDialog : MetroWindow, ISiteSelectionWindow
    {
        public SitesSelectionDialog()
        {
            InitializeComponent();
            this.DataContextChanged += OnDataContextChanged;
            // OnClosing is read only when Closed fires, so a handler set after construction is
            // still called. The original event args are passed on.
            Closed += (sender, args) => OnClosing?.Invoke(this, args);
        }

        public EventHandler OnClosing { get; set; }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Writes each new DataContext value to the console.
            Console.Write(dependencyPropertyChangedEventArgs.NewValue);
        }

        void IWindowAdapter.Close() => base.Close();

        bool? IWindowAdapter.ShowDialog() => base.ShowDialog();

        object IWindowAdapter.DataContext
        {
            set { this.DataContext = value; }
            get { return DataContext; }
        }
    }
}
