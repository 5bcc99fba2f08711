using BRIBERIO.MVVM;

namespace BRIBERIO.ViewModel
{
    public class StatusBarViewModel : BindableBase
    {
        private string _status;

        public string Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }
    }

    /// <summary>
    /// One status bar for the whole program; any screen can set its text.
    /// </summary>
    public class StatusBarManager
    {
        public static StatusBarManager Instance { get; private set; }

        /// <summary>
        /// The bar shows the ready text until some screen sets a status.
        /// </summary>
        private readonly StatusBarViewModel _statusBarViewModel = new StatusBarViewModel { Status = Resource.status_ready };

        static StatusBarManager()
        {
            // Created by the static constructor, so Instance is set before its first use.
            Instance = new StatusBarManager();
        }

        public StatusBarViewModel GetStatusBarViewModel()
        {
            return _statusBarViewModel;
        }

        public void SetStatus(string status)
        {
            // The text goes through SetProperty, so a bar bound to this view model updates.
            _statusBarViewModel.Status = status;
        }
    }
}
