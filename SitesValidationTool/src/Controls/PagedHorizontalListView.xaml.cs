/*
 * A list view that pages through its items five at a time with left and right buttons; each click
 * scrolls the item at index shift into view. The buttons are captured as they load. Each button
 * load, Loaded event and DataContext change rereads ItemsSource as an IList, resets shift to 0 and
 * refreshes which buttons are enabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BRIBERIO.Utils.Nlog;

namespace SitesValidationTool.UI.Controls {
	/// <summary>
	/// Interaction logic for PagedHorizontalListView.xaml
	/// </summary>
	public partial class PagedHorizontalListView {
		private System.Collections.IList _collection;
		/// <summary>
		/// Index of the first item on the current page, moved in steps of 5.
		/// </summary>
		private int shift = 0;
		private Button _leftButton;
		private Button _rightButton;


		public PagedHorizontalListView() {
			InitializeComponent();
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs) {
			prepare();
		}

		private void prepare() {
			try {
				SetCollection();
				// Loaded fires again after each unload, so the handler is taken off before it is added.
				DataContextChanged -= OnDataContextChanged;
				DataContextChanged += OnDataContextChanged;
			} catch (Exception e) {
				LogsManager.E<PagedHorizontalListView>("prepare error", e);
			}
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args) {
			SetCollection();
		}

		private void SetCollection() {
			// A source that is not an IList leaves _collection null, and the right button is then
			// disabled.
			_collection = ItemsSource as System.Collections.IList;
			shift = 0;
			RefreshButtons();
		}

		private void RefreshButtons() {
			if (_leftButton != null) {
				_leftButton.IsEnabled = shift > 0;
			}
			if (_rightButton != null) {
				// With 12 items, shift 5 leaves the button enabled (10 < 12), while shift 10
				// disables it.
				_rightButton.IsEnabled = _collection != null && shift + 5 < _collection.Count;
			}
		}


		private void LeftButton_OnClick(object sender, RoutedEventArgs e) {
			// From shift 3, the step gives -2, which is clamped to 0.
			shift -= 5;
			if (shift < 0) {
				shift = 0;
			}
			ScrollIntoView(_collection[shift]);
			RefreshButtons();
		}

		private void RightButton_OnClick(object sender, RoutedEventArgs e) {
			shift += 5;
			// With 12 items, shift 10 would become 15, so it drops to 7 and the last five items
			// show.
			if (shift >= _collection.Count) {
				shift = Math.Max(0, _collection.Count - 5);
			}
			ScrollIntoView(_collection[shift]);

			RefreshButtons();
		}

		private void Left_OnLoaded(object sender, RoutedEventArgs e) {
			_leftButton = sender as Button;
			if (_leftButton != null) {
				_leftButton.Content = "<";
				// Rerunning SetCollection gives the newly captured button its enabled state.
				SetCollection();
			}
		}

		private void Right_OnLoaded(object sender, RoutedEventArgs e) {
			_rightButton = sender as Button;
			if (_rightButton != null) {
				_rightButton.Content = ">";
				SetCollection();
			}
		}
	}
}
