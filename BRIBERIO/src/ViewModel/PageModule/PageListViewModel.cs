using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.PageModule
{
    public class PageListItemViewModel : AbstractListItemViewModel<Page>
    {
    }

    /// <summary>
    /// Pages screen: the stored pages, added and edited in the page editor.
    /// </summary>
    public class PageListViewModel : AbstractListViewModel<PageListItemViewModel, Page>
    {
        public PageListViewModel(PageService service) : base(service)
        {
        }

        protected override void OpenEditor(PageListItemViewModel item, bool isNew)
        {
            WindowsHelper.CreatePageEditor(isNew ? Resource.Title_Create_page : Resource.Title_Edit_page, item, this);
        }
    }
}
