using System.Linq;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.SiteModule
{
    /// <summary>
    /// Site editor; a name already used by another site is refused.
    /// </summary>
    public class SiteEditViewModel : AbstractEditViewModel<SiteListItemViewModel, SiteListViewModel>
    {
        private string _name;
        private string _domain;
        private string _login;
        private string _password;
        private string _description;

        public SiteEditViewModel(IWindowAdapter window, SiteListItemViewModel listItemViewModel, SiteListViewModel listViewModel) : base(window, listItemViewModel, listViewModel)
        {
            // The fields start from the list item's model, so a new site opens with that model's
            // defaults.
            ModelMapper.MapModelToModelView<SiteEditViewModel, Site>(this, listItemViewModel.Model);
            RestoreCategories(listItemViewModel.Model.CategoriesIds);
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public string Domain
        {
            get { return _domain; }
            set { SetProperty(ref _domain, value); }
        }

        public string Login
        {
            get { return _login; }
            set { SetProperty(ref _login, value); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        protected override void SaveCommandExecute()
        {
            // A new Site is built from the fields. The list item's model is replaced only when
            // validation passes, so a refused save leaves the list as it was.
            var site = ModelMapper.MapModelViewToModel<SiteEditViewModel, Site>(this);
            if (Validate(SiteService.Instance, site))
            {
                // Categories are added after validation, so Validate sees the site without them.
                site.CategoriesIds = CategorizingViewModel.GetCategoriesIds().ToList();
                ListItemViewModel.Model = site;
                ListViewModel.Attach(ListItemViewModel);
                BackCommandExecute();
            }
        }

        protected override bool SaveCommandCanExecute()
        {
            // Only the name is required. Domain, login and password may be empty.
            return !string.IsNullOrEmpty(Name);
        }
    }
}
