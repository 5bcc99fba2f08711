/*
 * Holds static references to the main window view model and the list view models, so any code in
 * the application can reach them without passing them around. RefreshLists reloads several of
 * those lists in one call.
 */
using BRIBERIO.ViewModel;
using BRIBERIO.ViewModel.ContextModule;
using BRIBERIO.ViewModel.Schedule;
using BRIBERIO.ViewModel.Process;
using BRIBERIO.ViewModel.SessionModule;
using BRIBERIO.ViewModel.SiteModule;
using BRIBERIO.ViewModel.ValidatorModule;
using BRIBERIO.ViewModel.PageModule;

namespace BRIBERIO.MVVM
{
    public class BriberioApplication
    {
        public static ViewModel.MainWindowViewModel MainWindowViewModel { get; set; }

        public static PageListViewModel PageListViewModel { get; set; }

        public static SiteListViewModel SiteListViewModel { get; set; }

        public static SessionHistoryViewModel SessionHistoryViewModel { get; set; }

        public static ValidatorListViewModel ValidatorListViewModel { get; set; }

        public static ContextListViewModel ContextListViewModel { get; set; }

        public static ProcessListViewModel ProcessListViewModel { get; set; }

        public static ScheduleListViewModel ScheduleListViewModel { get; set; }




        /// <summary>
        /// Calls RefreshList on the validator, session history, site, page and context view models,
        /// in that order. The process and schedule view models are not refreshed here. Each of the
        /// five properties must be set before this runs, or the call throws a
        /// NullReferenceException.
        /// </summary>
        public static void RefreshLists()
        {
            ValidatorListViewModel.RefreshList();
            SessionHistoryViewModel.RefreshList();
            SiteListViewModel.RefreshList();
            PageListViewModel.RefreshList();
            ContextListViewModel.RefreshList();
        }


    }
}
