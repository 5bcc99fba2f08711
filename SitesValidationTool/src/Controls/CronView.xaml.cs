/*
 * Lets a user pick minutes, hours, days, months and weekdays in five list views, and keeps them in
 * step with a cron string in the Cron dependency property. List selections flow through setCron,
 * which builds a six-field string whose first field is always 0. Setting Cron from outside flows
 * through selectFromCron, which splits the string and selects the matching items. Both directions
 * share the internalChanges flag, so the writes of one do not trigger the other. Day and weekday
 * choices exclude each other, and "?" marks whichever of the two is unused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BRIBERIO.Scheduler;
using BRIBERIO.Scheduler.Control;
using BRIBERIO.Scheduler.Control.Annotations;

namespace SitesValidationTool.UI.Controls {
	/// <summary>
	/// Interaction logic for CronView.xaml
	/// </summary>
	public partial class CronView:INotifyPropertyChanged {
		public static readonly DependencyProperty CronProperty = DependencyProperty.Register("Cron", typeof (string), typeof (CronView), new PropertyMetadata(null, OnCronChanged));
		/// <summary>
		/// Set while code itself rewrites selections or Cron; the handlers and setCron skip their
		/// sync work while it is true.
		/// </summary>
		private bool internalChanges = false;

		public CronView() {
			InitializeComponent();
			
			Day.SelectionChanged += OnSelectionChangedDay;
			Month.SelectionChanged += OnSelectionChanged;
			WeekDay.SelectionChanged += OnSelectionChangedWeekDay;
			Hour.SelectionChanged += OnSelectionChanged;
			Minute.SelectionChanged += OnSelectionChanged;

			// setCron returns early until all five lists have a selection, so the Minute
			// assignment is the one that produces the first Cron.
			Day.SelectedIndex = 0;
			Month.SelectedIndex = 0;
			WeekDay.SelectedIndex = 0;
			Hour.SelectedIndex = 0;
			Minute.SelectedIndex = 0;
		}

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs) {
			var lst = sender as ListView;
			// Setting the index raises SelectionChanged again and re-enters this handler before
			// setCron below runs.
			if (lst != null && lst.SelectedItems.Count == 0) {
				lst.SelectedIndex = 0;
			}
			setCron();
		}

		private void OnSelectionChangedDay(object sender, SelectionChangedEventArgs selectionChangedEventArgs) {
			if (!internalChanges) {
				// The clear re-enters OnSelectionChangedWeekDay, which skips its own clearing
				// because the flag is set; OnSelectionChanged then reselects WeekDay's first item.
				if (!Day.SelectedItems.Contains("*") || Day.SelectedItems.Count > 1) {
					internalChanges = true;
					WeekDay.SelectedItems.Clear();
					internalChanges = false;
				}
			}
			
			OnSelectionChanged(sender, selectionChangedEventArgs);
		}

		private void OnSelectionChangedWeekDay(object sender, SelectionChangedEventArgs selectionChangedEventArgs) {
			if (!internalChanges) {
				if (!WeekDay.SelectedItems.Contains("*") || WeekDay.SelectedItems.Count > 1) {
					internalChanges = true;
					Day.SelectedItems.Clear();
					internalChanges = false;
				}
			}
			OnSelectionChanged(sender, selectionChangedEventArgs);
		}

		private void setCron() {
			// A list with nothing selected, or a sync already in progress, leaves Cron unchanged.
			if (Day.SelectedIndex > -1 && Month.SelectedIndex > -1
				&& WeekDay.SelectedIndex > -1 && Hour.SelectedIndex > -1
				&& Minute.SelectedIndex > -1 && !internalChanges) {
				internalChanges = true;

				var dayPart = string.Join(",", Day.SelectedItems.Cast<string>());
				var monthPart = string.Join(",", Month.SelectedItems.Cast<string>());
				// When Day is only "*", each weekday item is cut to three upper-case letters
				// ("Monday" would give "MON"), and Day becomes "?". Otherwise the weekday field is
				// "?".
				var weekDayPart = dayPart == "*" ? string.Join(",", WeekDay.SelectedItems.Cast<string>().Select(x => x.Substring(0, Math.Min(3, x.Length)).ToUpper())) : "?";
				if (weekDayPart != "?") {
					dayPart = "?";
				}
				var hourPart = string.Join(",", Hour.SelectedItems.Cast<string>());
				var minPart = string.Join(",", Minute.SelectedItems.Cast<string>());

				// Fields are seconds, minute, hour, day, month and weekday. Any joined field that
				// contains "*" collapses to "*", so minutes "*,15" become "*".
				var result = new StringBuilder("0 ")
					.Append(minPart.IndexOf("*") > -1 ? "*" : minPart).Append(' ')
					.Append(hourPart.IndexOf("*") > -1 ? "*" : hourPart).Append(' ')
					.Append(dayPart.IndexOf("*") > -1 ? "*" : dayPart).Append(' ')
					.Append(monthPart.IndexOf("*") > -1 ? "*" : monthPart).Append(' ')
					.Append(weekDayPart.IndexOf("*") > -1 ? "*" : weekDayPart);


				// prepare content to set
				Cron = result.ToString();


				    // The calculator only writes the next fire time, or an invalid notice, to the
				    // console; Cron is not changed by it.
				    var calculator = new CronCalculator();
                    if (calculator.IsValid(Cron)) {
                        Console.WriteLine(Cron + " next fire: " + calculator.NextFire(DateTime.Now, Cron));
                    }
                    else {
                        Console.WriteLine("invalid cron: " + Cron);
                    }
				internalChanges = false;
			}
		}

		/// <summary>
		/// A binding or style change lands here; it is routed through the CLR setter so the lists
		/// get reselected, and null becomes "". During setCron the flag stops it.
		/// </summary>
		private static void OnCronChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
			var view = dependencyObject as CronView;
			if (view != null && !view.internalChanges) {
				view.Cron = (dependencyPropertyChangedEventArgs.NewValue ?? "").ToString();
			}
		}

	    
	    public string Cron {
	        get { return (string)GetValue(CronProperty); }
	        set {
	            // The value is stored before the lists are reselected and before PropertyChanged
	            // is raised.
	            SetValue(CronProperty, value);
	            selectFromCron(value);
	            OnPropertyChanged();
	        }
	    }

	    private void selectFromCron(string cron) {
			if (!internalChanges) {
				internalChanges = true;
				// Field 0 (seconds) is ignored and missing fields default to "*": "0 30 8" selects
				// minute 30, hour 8 and "*" for the rest.
				var cronValues = cron.Trim().Split(' ');
				setValuesOnListview(Minute, cronValues.Length > 1 ? cronValues[1] : "*");
				setValuesOnListview(Hour, cronValues.Length > 2 ? cronValues[2] : "*");
				setValuesOnListview(Day, cronValues.Length > 3 ? cronValues[3] : "*");
				setValuesOnListview(Month, cronValues.Length > 4 ? cronValues[4] : "*");
				setValuesOnListview(WeekDay, cronValues.Length > 5 ? cronValues[5] : "*");
				internalChanges = false;
			}
		}

		private void setValuesOnListview(ListView listView, string values) {
			var items = values.Split(',');
			// The field replaces the earlier selection.
			listView.SelectedItems.Clear();
			foreach (var item in items) {
				if (!string.IsNullOrEmpty(item)) {
					if (item == "?") {
						// "?" selects the first item and ignores the remaining values for this
						// field.
						listView.SelectedIndex = 0;
						return;
					}
					// A weekday written as its three-letter code selects the item it was cut from.
					listView.SelectedItems.Add(listView.Items.Cast<string>().FirstOrDefault(x => x.Substring(0, Math.Min(3, x.Length)).ToUpper() == item) ?? item);
				}
			}
			// The clear above makes OnSelectionChanged reselect the first item; this drops a
			// leftover "*" when the field names only specific values.
			if (!items.Contains("*")) {
				listView.SelectedItems.Remove("*");
			}

		}


        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
	    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
	    {
	        // Copying to a local keeps the null check and the invoke on the same delegate.
	        var handler = PropertyChanged;
	        if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
	    }
	}
}
