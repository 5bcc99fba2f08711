using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.Utils.Nlog;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Linq;

namespace BRIBERIO.ViewModel.ContextModule
{
    /// <summary>
    /// Represents context candidates list
    /// </summary>
    /// <typeparam name="T">Candidate type</typeparam>
    public class ContextCandidatesCategoryViewModel<T> : BindableBase where T : ModelBase, new()
    {
        /// <summary>
        /// Abstract item service
        /// </summary>
        private AbstractItemService<T> _service;


        /// <summary>
        /// Fetch command
        /// </summary>
        public ICommand Fetch { get; set; }


        /// <summary>
        /// Candidates
        /// </summary>
        public ReadOnlyCollection<ContextCandidateViewModel> Candidates
        {
            get
            {
                return _candidates;
            }
            set
            {
                SetProperty(ref _candidates, value);

                // Any is computed from Candidates, so its change has to be raised by hand whenever
                // the collection is replaced.
                OnPropertyChanged(t => Any);
            }
        }


        /// <summary>
        /// Underying Candidates property
        /// </summary>
        private ReadOnlyCollection<ContextCandidateViewModel> _candidates;


        /// <summary>
        /// Filter
        /// </summary>
        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                SetProperty(ref _filter, value);

                // Each filter change reloads from the first fifty matches, dropping any entries
                // fetched earlier; several overlapping loads can finish in any order, and the last
                // to finish wins.
                Task.Factory.StartNew(async () => { Candidates = await FetchTo(50); });
            }
        }


        /// <summary>
        /// Underying Filter property
        /// </summary>
        private string _filter;


        /// <summary>
        /// Indicates, that candidate loading is in progress
        /// </summary>
        public bool Processing
        {
            get
            {
                return _processing;
            }
            set
            {
                SetProperty(ref _processing, value);
            }
        }


        /// <summary>
        /// Underying Processing property
        /// </summary>
        private bool _processing;


        /// <summary>
        /// Indicates, whether collection has elements
        /// </summary>
        public bool Any { get { return Candidates.Any(); } }


        /// <summary>
        /// Ctor
        /// </summary>
        public ContextCandidatesCategoryViewModel()
        {
            _service = IocCore.Instance.Resolve<AbstractItemService<T>>();

            Candidates = new ReadOnlyCollection<ContextCandidateViewModel>(new List<ContextCandidateViewModel>());

            // The first fifty candidates load in the background, so the list starts empty until
            // the task completes.
            Task.Factory.StartNew(async () => { Candidates = await FetchTo(50); });

            Fetch = new DelegateCommand(FetchExecute);
        }


        /// <summary>
        /// Fetch some items
        /// </summary>
        private async void FetchExecute()
        {
            // Asks for fifty more than are shown now; the whole list is rebuilt and reassigned
            // instead of appended to.
            Candidates = await FetchTo(Candidates.Count + 50);
        }


        /// <summary>
        /// Run fetch
        /// </summary>
        /// <param name="count">Items count</param>
        /// <returns>Task</returns>
        private async Task<ReadOnlyCollection<ContextCandidateViewModel>> FetchTo(int count)
        {
            // Processing is cleared in finally, so it goes false on success, cancellation and
            // failure alike, even while another load is still running.
            Processing = true;

            try
            {
                var candidates = await GetCandidates(_service);

                return new ReadOnlyCollection<ContextCandidateViewModel>
                (
                    candidates.OrderBy(x => x.Model.Name).Where(x => isSuitableCandidate(Filter, x.Model.Name)).Take(count).ToList()
                );
            }
            catch (System.OperationCanceledException)
            {
                // Cancellation and any other failure both yield an empty list, so callers never
                // receive null.
                return new ReadOnlyCollection<ContextCandidateViewModel>(new List<ContextCandidateViewModel>());
            }
            catch (System.Exception ex)
            {
                LogsManager.E<ContextCandidatesListViewModel>("fetch is failed", ex); return new ReadOnlyCollection<ContextCandidateViewModel>(new List<ContextCandidateViewModel>());
            }
            finally
            {
                Processing = false;
            }
        }


        /// <summary>
        /// Indicates, whether candidate is suitable to be showsn
        /// </summary>
        /// <param name="filter">Filter</param>
        /// <param name="name">Candidate name</param>
        /// <returns>true if suitable</returns>
        private bool isSuitableCandidate(string filter, string name)
        {
            // An empty or null filter matches everything; otherwise a case-insensitive substring
            // match, e.g. "shop" matches "MyShop".
            return string.IsNullOrEmpty(filter) || name.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) > -1;
        }


        /// <summary>
        /// Get candidates
        /// </summary>
        /// <returns>Candidates</returns>
        private Task<IEnumerable<ContextCandidateViewModel>> GetCandidates(AbstractItemService<T> service)
        {
            // Every call reads all items from the service and wraps each one on a worker thread;
            // only FetchTo trims the result.
            return Task<IEnumerable<ContextCandidateViewModel>>.Factory.StartNew(() => service.GetItems().Select(x => new ContextCandidateViewModel { Model = x }));
        }
    }
}
