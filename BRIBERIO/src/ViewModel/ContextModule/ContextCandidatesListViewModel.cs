/*
 * Groups the context candidates into three category view models, one each for sites, pages and
 * validators, and exposes them as settable properties for a view to bind to. Building this object
 * builds all three, and each of those resolves its own item service through the container and at
 * once starts loading its first 50 candidates, sorted by name, on a background task, so the lists
 * fill in some time after this constructor returns.
 */
using BRIBERIO.Ioc;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.Utils.Nlog;
using System.Collections.ObjectModel;

namespace BRIBERIO.ViewModel.ContextModule
{
    /// <summary>
    /// Context candidates list view model
    /// </summary>
    public class ContextCandidatesListViewModel : BindableBase
    {
        /// <summary>
        /// Site candidates
        /// </summary>
        private ReadOnlyCollection<ContextCandidateViewModel> _siteCandidates;


        /// <summary>
        /// Page candidates
        /// </summary>
        private ReadOnlyCollection<ContextCandidateViewModel> _pageCandidates;


        /// <summary>
        /// Validator candidates
        /// </summary>
        private ReadOnlyCollection<ContextCandidateViewModel> _validatorCandidates;


        /// <summary>
        /// Sites
        /// </summary>
        public ContextCandidatesCategoryViewModel<Model.Site> SitesCandidatesCategoryViewModel { get; set; }


        /// <summary>
        /// Pages
        /// </summary>
        public ContextCandidatesCategoryViewModel<Model.Page> PagesCandidatesCategoryViewModel { get; set; }


        /// <summary>
        /// Validators
        /// </summary>
        public ContextCandidatesCategoryViewModel<Model.Validator> ValidatorsCandidatesCategoryViewModel { get; set; }


        /// <summary>
        /// Ctor
        /// </summary>
        public ContextCandidatesListViewModel()
        {
            // Each construction starts that category's background load without awaiting it, so the
            // three loads, begun in the order validators, pages, sites, may run together and
            // finish in any order.
            ValidatorsCandidatesCategoryViewModel = new ContextCandidatesCategoryViewModel<Model.Validator>();

            PagesCandidatesCategoryViewModel = new ContextCandidatesCategoryViewModel<Model.Page>();

            SitesCandidatesCategoryViewModel = new ContextCandidatesCategoryViewModel<Model.Site>();
        }
    }
}
