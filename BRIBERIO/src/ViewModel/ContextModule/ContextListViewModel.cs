using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.ContextModule
{
    public class ContextListItemViewModel : AbstractListItemViewModel<Context>
    {
    }

    /// <summary>
    /// Contexts screen: the stored contexts, added and edited as a tree in the context editor.
    /// </summary>
    public class ContextListViewModel : AbstractListViewModel<ContextListItemViewModel, Context>
    {
        public ContextListViewModel(ContextService service) : base(service)
        {
        }

        protected override void OpenEditor(ContextListItemViewModel item, bool isNew)
        {
            WindowsHelper.CreateContextEditor(isNew ? Resource.Title_Create_Context : Resource.Title_Edit_Context, item, this);
        }
    }
}
