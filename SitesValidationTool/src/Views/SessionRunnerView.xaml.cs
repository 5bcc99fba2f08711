/*
 * Code-behind for the session runner screen: Setup builds a SessionRunnerViewModel over
 * BrowserView, routes session log output to it and makes it the data context of the control and
 * the testing menu. Replacing the view model raises PropertyChanged, and the other handlers adjust
 * the expander and splitter layout.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SitesValidationTool.Annotations;
using SitesValidationTool.Properties;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.ViewModel;
using BRIBERIO.ViewModel.Abstractions;
using BRIBERIO.ViewModel.ContextModule;
using BRIBERIO.ViewModel.SessionRunnerModule;

namespace SitesValidationTool.UI.Views
{
	/// <summary>
	///     Interaction logic for SessionRunnerView.xaml
	/// </summary>
	public partial class SessionRunnerView : UserControl, IViewAdapter, INotifyPropertyChanged
	{
        private SessionRunnerViewModel _viewModel;

		public SessionRunnerView()
		{
			InitializeComponent();
		    Setup();
		}

        /// <summary>
        /// Setting it raises PropertyChanged with this property's name, supplied by
        /// CallerMemberName.
        /// </summary>
        public SessionRunnerViewModel SessionRunnerViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                OnPropertyChanged();
            }
        }

        public void Setup()
        {
            try
            {
                SessionRunnerViewModel = new SessionRunnerViewModel(BrowserView);
                // The lambda reads the property on every call, so log lines go to whatever view
                // model is current at that moment.
                BRIBERIO.Utils.Nlog.LogsManager.SessionLogCallback = s => SessionRunnerViewModel.Log(SessionRunnerViewModel, s);
                DataContext = SessionRunnerViewModel;
                TestingMenu.DataContext = SessionRunnerViewModel;
                ViewsHolder.RegisterView(this);
            }
            catch(System.Exception ex)
            {
                // In the designer a failure is swallowed silently; at run time it is logged, shown
                // in a message box and reported on the status bar.
                if(DesignerProperties.GetIsInDesignMode(this))
                    return;

                var message = new System.Text.StringBuilder(Properties.Resources.SessionRunnerView_SessionRunnerView_Error_occured__).Append(ex.Message).ToString();
                LogsManager.E<SessionRunnerView>(message, ex);
                System.Windows.MessageBox.Show(message, Properties.Resources.status_error);
                StatusBarManager.Instance.SetStatus(Properties.Resources.status_error);
                return;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying to a local keeps a handler removed between the null check and the call from
            // causing a NullReferenceException.
            var handler = PropertyChanged;
            if(handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

		private void MoveThumb_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Marking the preview event handled stops the double-click from routing on to the
			// thumb and its parents.
			e.Handled = true;
		}

		private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
		{
			// Auto lets the column shrink to the collapsed expander instead of keeping its
			// previous width.
			ProcessColumn.Width = GridLength.Auto;
		}

		private void VerticalMoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
		{
			// Dragging the splitter reopens a collapsed explorer panel.
			SessionExplorerExpander.IsExpanded = true;
		}

		private void LogExpander_OnCollapsed(object sender, RoutedEventArgs e)
		{
			// As with the column, the log row shrinks to the collapsed expander.
			LogRow.Height = GridLength.Auto;
		}

		private void MoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
		{
			LogExpander.IsExpanded = true;
		}

		private void VerticalMoveThumb_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
		}

		private void LogExpander_OnExpanded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Runs the context picked in the menu with the picked browser.
		/// </summary>
		private async void Run_OnClick(object sender, RoutedEventArgs e)
		{
			var item = ContextsBox.SelectedItem as ContextListItemViewModel;
			// Nothing runs unless both a context item is selected and the view model has a
			// browser.
			if (item == null || SessionRunnerViewModel.Browser == null)
			{
				MessageBox.Show("Select a context and a browser.");
				return;
			}
			await SessionRunnerViewModel.RunAsync(item.Model);
		}

	    object IViewAdapter.DataContext
	    {
	        get { return DataContext; }
            set { DataContext = value; }
	    }
	}
}
