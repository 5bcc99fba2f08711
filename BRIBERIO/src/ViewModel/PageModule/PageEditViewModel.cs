using System.Linq;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.PageModule
{
    /// <summary>
    /// Page editor; a name already used by another page is refused.
    /// </summary>
    public class PageEditViewModel : AbstractEditViewModel<PageListItemViewModel, PageListViewModel>
    {
        private string _name;
        private string _url;
        private string _description;

        public PageEditViewModel(IWindowAdapter window, PageListItemViewModel listItemViewModel, PageListViewModel listViewModel) : base(window, listItemViewModel, listViewModel)
        {
            // The editor's fields start from the list item's model, so a new item opens with that
            // model's defaults.
            ModelMapper.MapModelToModelView<PageEditViewModel, Page>(this, listItemViewModel.Model);
            RestoreCategories(listItemViewModel.Model.CategoriesIds);
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public string Url
        {
            get { return _url; }
            set { SetProperty(ref _url, value); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        protected override void SaveCommandExecute()
        {
            // A new Page is built from the fields. The list item's model is replaced only after
            // validation passes, so a refused save leaves the shown item unchanged.
            var page = ModelMapper.MapModelViewToModel<PageEditViewModel, Page>(this);
            if (Validate(PageService.Instance, page))
            {
                // Categories are added only after validation, so Validate sees the page without
                // them.
                page.CategoriesIds = CategorizingViewModel.GetCategoriesIds().ToList();
                ListItemViewModel.Model = page;
                ListViewModel.Attach(ListItemViewModel);
                BackCommandExecute();
            }
        }

        protected override bool SaveCommandCanExecute()
        {
            // Both name and url are required. A null or empty value in either keeps Save disabled.
            return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Url);
        }
    }
}
