using BRIBERIO.Model;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    /// <summary>
    /// Top of a session tree; its children are the site nodes.
    /// </summary>
    public class RootSessionRunnerNodeViewModel : AbstractSessionRunnerNodeViewModel
    {
        private Session _session;

        public Session Session
        {
            get { return _session; }
            set { SetProperty(ref _session, value); }
        }
    }
}
