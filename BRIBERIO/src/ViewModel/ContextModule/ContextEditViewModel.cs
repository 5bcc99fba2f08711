/*
 * Edits one context as a tree of sites, pages and validators under a single root node, and turns
 * that tree back into the context's id lists on save. The constructor copies the model into this
 * view model, restores categories and builds the expanded root node. InitializeExecute then fills
 * the tree on a background task by passing the model's site entries through a Joiner and into
 * GetElementsFromSites. Clone and Import open dialogs, resolve or store the chosen sites and
 * pages, and add their elements through that same method. Processing is raised while a fill runs
 * and is lowered in that method's finally block, and saving is refused while it is raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Extensions;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.Tools.Api;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.ViewModel.Abstractions;
using Context = BRIBERIO.Model.Context;

namespace BRIBERIO.ViewModel.ContextModule
{
    /// <summary>
    /// Pairs the list item being edited with the list it is attached back to when saving.
    /// </summary>
    public class ContextEditViewModel : AbstractEditViewModel<ContextListItemViewModel, ContextListViewModel>
    {
        public ContextEditViewModel(IWindowAdapter window, ContextListItemViewModel listItemViewModel,ContextListViewModel listViewModel) : base(window, listItemViewModel,listViewModel)
        {
            Import = new DelegateCommand(ImportFromSiteMapExecute);
            Clone = new DelegateCommand(CloneContextExecute);
            _listItemViewModel = listItemViewModel;
            // Runs before _rootNode exists, so if the mapper assigns Name through its setter, the
            // null check there skips the root node update.
            ModelMapper.MapModelToModelView<ContextEditViewModel, BRIBERIO.Model.Context>(this, listItemViewModel.Model);
            RestoreCategories(listItemViewModel.Model.CategoriesIds);
            ContextCandidatesListViewModel = new ContextCandidatesListViewModel();
            ContextElementViewModel = new ObservableCollection<ContextElementViewModel>();

            // The root node's model is the context itself, which is not a Site, so the root is
            // never marked changeable and its hint is just the context name.
            _rootNode = CreateRootNode(listItemViewModel.Model);
            ContextElementViewModel.Add(_rootNode);
        }

     
        /// <summary>
        /// Handler for the Clone command; it reads Accepted only after the window helper returns,
        /// and does nothing if the dialog was not accepted.
        /// </summary>
        private async void CloneContextExecute()
        {
            //show clone window
            var cloneViewModel = new ContextCloneViewModel();
            WindowsHelper.CreateContextCloneWindow(cloneViewModel);
            //get models
            if (cloneViewModel.Accepted)
            {
                Processing = true;
                // Stored sites, pages and validators are looked up by id and attached to the
                // cloned context; an id with no match leaves that reference null, and the tree
                // leaves that site, page or validator out.
                var stored = SiteService.Instance.GetStoredItems();
                foreach (var siteContext in cloneViewModel.CurrentContext.Sites)
                {
                    var fromStore = stored.FirstOrDefault(x => x.Id == siteContext.SiteId);
                    siteContext.Site = fromStore; //if site not exists, but its ok

                    // Pages are fetched in one call per site, keyed by Id; the returned pages must
                    // have distinct ids, as ToDictionary throws on a repeated key.
                    var pages = PageService.Instance.Find(siteContext.Pages.Select(x => x.PageId).ToArray()).ToDictionary(x=>x.Id);
                    foreach (var pageContext in siteContext.Pages)
                    {
                        // A page id with no match leaves that page unset and its validators
                        // unresolved.
                        if (pages.ContainsKey(pageContext.PageId))
                        {
                            var fromStorePage = pages[pageContext.PageId];
                            pageContext.Page = fromStorePage; //if page not exists, but its ok

                            var validators = ValidatorService.Instance.Find(pageContext.Validators.Select(x => x.ValidatorId).ToArray()).ToDictionary(x=>x.Id);
                            foreach (var pagesValidator in pageContext.Validators)
                            {
                                if (validators.ContainsKey(pagesValidator.ValidatorId))
                                {
                                    pagesValidator.Validator = validators[pagesValidator.ValidatorId];
                                }                              
                            }
                        }
                        
                    }
                }
                // Cloned sites are merged into the current tree, so a site already shown keeps its
                // node and only gains the cloned pages.
                await GetElementsFromSites(cloneViewModel.CurrentContext.Sites, _rootNode.Children);
                  Processing = false;

            }
        }

        private ContextListItemViewModel _listItemViewModel;
        /// <summary>
        /// Raises Processing before the background fill; GetElementsFromSites lowers it again in
        /// its finally block.
        /// </summary>
        public async Task InitializeExecute()
        {
            Processing = true;
            //create async task for refresh
           await joinData(this._rootNode, _listItemViewModel.Model.Sites);
        }


        /// <summary>
        /// The Joiner's task is waited on inside this worker task, so the UI thread is not blocked
        /// while site data is merged.
        /// </summary>
        private Task joinData(ContextElementViewModel rootNode,IEnumerable<SiteContext> sitesContexts)
        {
            return Task.Factory.StartNew(()=>
            {
                var joiner = new Joiner();
                //join all info about sites, merge data and create view model
               var sites =  joiner.Join(sitesContexts.ToList()).Result;
                
                //async task for create  elements from site [9root] ->[sites]->pages[->validators...]

                GetElementsFromSites(sites, rootNode.Children);

            });
        }

        private ContextElementViewModel CreateRootNode(Context context)
        {
            return new ContextElementViewModel { Expanded = true, Model = context };
        }

        /// <summary>
        /// The UI adapter is resolved on the calling thread before the worker starts, and every
        /// change to bound collections or to Processing goes through its Invoke rather than being
        /// made on the worker thread.
        /// </summary>
        private Task GetElementsFromSites(IEnumerable<SiteContext> sites,
            ObservableCollection<ContextElementViewModel> rootCollection)
        {
            var invoker = BRIBERIO.Ioc.IocCore.Instance.Resolve<IUiAdapter>();
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    // Site entries whose Site was not resolved are skipped entirely, together with
                    // their pages.
                    foreach (var siteContext in sites.Where(x => x.Site != null))
                    {
                        // Matching is done against _rootNode.Children whatever rootCollection is
                        // passed.
                        var existed =
                            _rootNode.Children.FirstOrDefault(x => x.Model.Id == siteContext.Site.Id);
                        //create new Site element and add to root element or add pages if parent element already exist
                        ContextElementViewModel newSite = null;
                        // Pages are appended without checking their ids, so bringing in a page
                        // that is already under this site adds a second node for it.
                        if (existed != null)
                        {
                            //add pages
                            newSite = existed;
                        }
                        else
                        {
                            // Setting Model on a Site node makes it changeable and gives it the
                            // right-click hint.
                            newSite = new ContextElementViewModel {Model = siteContext.Site};
                            invoker.Invoke(()=> rootCollection.Add(newSite));
                        }
                        newSite.Expanded = true;
                        // Page entries with no resolved Page, and validator entries with no
                        // resolved Validator, are dropped. The query is deferred, so the nodes are
                        // actually built when AddRange enumerates it inside the invoked delegate.
                        var pages = siteContext.Pages.Where(x => x.Page != null).Select(x => new ContextElementViewModel
                        {
                            Model = x.Page,
                            Children =
                                new ObservableCollection<ContextElementViewModel>(
                                    x.Validators.Where(y => y.Validator != null).Select(
                                        y => new ContextElementViewModel {Model = y.Validator}))
                        });
                        invoker.Invoke(()=>newSite.Children.AddRange(pages));
                    }
                }
                catch (OperationCanceledException e)
                {
                    // Cancellation is only logged and swallowed, so the returned task completes
                    // normally.
                    LogsManager.I<ContextEditViewModel>("get elements from site is canceled");
                }
                catch (Exception e)
                {
                    // Any other error is logged and rethrown, so the returned task faults; the
                    // finally block still lowers Processing.
                    LogsManager.E<ContextEditViewModel>("get elements from site error", e);
                    throw;
                }
                finally
                {
                    invoker.Invoke(()=> Processing = false);
                }

            });
        }

        private ContextElementViewModel _rootNode;
        private ObservableCollection<ContextElementViewModel> _contextElementViewModel;
        private ContextCandidatesListViewModel _contextCandidatesListViewModel;
        private string _name;
        private string _description;
        private ICommand _import;
        private ICommand _clone;
        private bool _processing;

        /// <summary>
        /// Raises change notification, which matters because SaveCommandCanExecute reads this
        /// value.
        /// </summary>
        public bool Processing
        {
            get { return _processing; }
            set
            {
                SetProperty(ref _processing,value);
            }
        }

        /// <summary>
        /// Import and Clone are plain properties without change notification; they are set once in
        /// the constructor.
        /// </summary>
        public ICommand Import
        {
            get { return _import; }
            set { _import = value; }
        }

        public ICommand Clone
        {
            get { return _clone; }
            set { _clone = value; }
        }

        /// <summary>
        /// Also copies the new name onto the root node's model and raises a change for the tree
        /// collection so the bound tree shows it.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value);
                if (_rootNode != null)
                {
                    _rootNode.Model.Name = Name;
                    OnPropertyChanged(x => ContextElementViewModel);

                }
            }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        /// <summary>
        /// Holds exactly one root node; SaveCommandExecute reads its first item as that root.
        /// </summary>
        public ObservableCollection<ContextElementViewModel> ContextElementViewModel
        {
            get { return _contextElementViewModel; }
            set
            {
                SetProperty(ref _contextElementViewModel, value);
            }
        }

        public ContextCandidatesListViewModel ContextCandidatesListViewModel
        {
            get { return _contextCandidatesListViewModel; }
            set
            {
                SetProperty(ref _contextCandidatesListViewModel, value);
            }
        }
 
      

        /// <summary>
        /// Handler for the Import command; nothing happens unless the import dialog was accepted.
        /// </summary>
        private async void ImportFromSiteMapExecute()
        {
           
            var vm = new ContextFromSiteMapViewModel();
            WindowsHelper.CreateContextImportWindow(vm);

            if (vm.Accepted)
            {
                Processing = true;

                //define site
                var sites =  SiteService.Instance.GetStoredItems();
                var site = sites.FirstOrDefault(x => x.Id == vm.ImportData.SiteContext.SiteId);
                // When the imported site already exists in the store and the import supplies both
                // a login and a password, those credentials are copied onto the stored site and
                // its Etag is replaced with a new 32-hex-digit GUID.
                if (site != null && !string.IsNullOrEmpty(vm.ImportData.SiteContext.Site.Login) && !string.IsNullOrEmpty(vm.ImportData.SiteContext.Site.Password))
                {
                    site.Login = vm.ImportData.SiteContext.Site.Login;
                    site.Password = vm.ImportData.SiteContext.Site.Password;
                    site.Etag = Guid.NewGuid().ToString("N");
                }
                sites.Merge(new List<Site>() {vm.ImportData.SiteContext.Site});

                // Sites are saved before pages, and both are saved before the tree is updated.
                SiteService.Instance.SaveItems(sites);

                //define pages
                var pages = PageService.Instance.GetStoredItems();

                pages.Merge(vm.ImportData.SiteContext.Pages.Select(x => x.Page).ToList());

                PageService.Instance.SaveItems(pages);

                // Only the imported site context is added, merging into an existing site node when
                // its id is already shown.
                await GetElementsFromSites(new List<SiteContext>() { vm.ImportData.SiteContext }, _rootNode.Children);

                Processing = false;
            }
        }

        protected override void BackCommandExecute()
        {
            if (Window != null)
                Window.Close();
        }

        /// <summary>
        /// Builds a fresh Context from this view model and, after validation, rebuilds its Sites
        /// purely from the tree: children of the root become site entries, their children page
        /// entries, and the next level validator entries. For example, one site node holding two
        /// page nodes with one validator each yields one SiteContext with two PageContexts, each
        /// listing one ValidatorContext.
        /// </summary>
        protected override void SaveCommandExecute()
        {
            var context = ModelMapper.MapModelViewToModel<ContextEditViewModel, BRIBERIO.Model.Context>(this);

            if (Validate(ContextService.Instance,context))
            {
                var rootNode = ContextElementViewModel.FirstOrDefault();
                // With no root node nothing is saved and the window stays open.
                if (rootNode != null)
                {
                    context.Sites = rootNode.Children.Select(x => new SiteContext()
                    {
                        SiteId=x.Model.Id,
                        Pages= x.Children.Select(y=> new PageContext
                        {
                            PageId = y.Model.Id,
                            Validators = y.Children.Select(z => new ValidatorContext()
                            {
                                ValidatorId = z.Model.Id
                            }).ToList()
                        }).ToList()
                    }).ToList();

                    context.CategoriesIds = CategorizingViewModel.GetCategoriesIds().ToList();
                    // The list item gets the new model before it is attached to the list, and only
                    // then is the window closed.
                    ListItemViewModel.Model = context;
                    ListViewModel.Attach(ListItemViewModel);

                    BackCommandExecute();
                }
            }
        }

        protected override bool SaveCommandCanExecute()
        {
            // Saving is disabled during a background fill or when Name is null or empty.
            return !Processing && !String.IsNullOrEmpty(Name);
        }
    }
}
