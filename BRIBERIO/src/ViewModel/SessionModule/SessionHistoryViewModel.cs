/*
 * Lists the stored sessions through the shared list base, with its filtering, ticking and delete,
 * and adds an Open command. Open hands the first ticked row to the session window.
 */
using System.Linq;
using System.Windows.Input;
using BRIBERIO.Model;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.SessionModule
{
    public class SessionListItemViewModel : AbstractListItemViewModel<Session>
    {
    }

    /// <summary>
    /// Session history: the stored sessions, newest first; opening one shows its snapshot in the
    /// session explorer.
    /// </summary>
    public class SessionHistoryViewModel : AbstractListViewModel<SessionListItemViewModel, Session>
    {
        public SessionHistoryViewModel(SessionService service) : base(service)
        {
            Open = new DelegateCommand(OpenExecute);
        }

        public ICommand Open { get; set; }

        private void OpenExecute()
        {
            // With several rows ticked, only the first in Items order opens; with none ticked,
            // Open does nothing.
            var item = Items.FirstOrDefault(x => x.Selected);
            if (item != null)
            {
                WindowsHelper.CreateSessionWindow(item);
            }
        }
    }
}
