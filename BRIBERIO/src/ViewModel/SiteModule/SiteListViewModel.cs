using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.SiteModule
{
    public class SiteListItemViewModel : AbstractListItemViewModel<Site>
    {
        /// <summary>
        /// The same object as Model, under its own name.
        /// </summary>
        public Site Site
        {
            get { return Model; }
        }
    }

    /// <summary>
    /// Sites screen: the stored sites, added and edited in the site editor.
    /// </summary>
    public class SiteListViewModel : AbstractListViewModel<SiteListItemViewModel, Site>
    {
        public SiteListViewModel(SiteService service) : base(service)
        {
        }

        protected override void OpenEditor(SiteListItemViewModel item, bool isNew)
        {
            // Both window titles come from the resources.
            WindowsHelper.CreateSiteEditor(isNew ? Resource.Title_Create_site : Resource.Title_Edit_site, item, this);
        }
    }
}
