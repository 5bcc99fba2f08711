/*
 * Category view models for a bindable list share a base that holds a name, an id, whether the
 * entry is checkable, and a selection flag. Concrete categories add a color code and a remove
 * command. A "new" entry adds a create command, and an empty entry is only a non-checkable
 * placeholder. The owner supplies each command's callback, so the owner decides what removing or
 * creating does.
 */
using System.Windows.Input;
using BRIBERIO.MVVM;
using BRIBERIO.Scheduler.Control.MVVM;

namespace BRIBERIO.ViewModel.Common
{

    public abstract class CategoryViewModel : BindableBase
    {

        public string Name { get; set; }

        public bool IsCheckable { get; set; }

        public string Id { get; set; }

        private bool _selected;

        public bool IsSelected
        {
            get { return _selected; }
            // Only IsSelected raises a change notification through SetProperty, so bindings
            // refresh on selection changes, but plain later changes to Name, Id or IsCheckable do
            // not notify.
            set { SetProperty(ref _selected, value); }
        }

    }

    public class ConcreteCategoryViewModel : CategoryViewModel
    {
        public ConcreteCategoryViewModel(System.Action<ConcreteCategoryViewModel> removeAction)
        {
            Remove = new RelayCommand<ConcreteCategoryViewModel>(removeAction);
            // Of the three derived kinds, only concrete categories are checkable.
            IsCheckable = true;
        }

        public string ColorCode { get; set; }

        public ICommand Remove { get; set; }
    }

    public class NewCategoryViewModel : CategoryViewModel
    {
        public NewCategoryViewModel(System.Action<NewCategoryViewModel> createAction)
        {
            IsCheckable = false;
            Create = new RelayCommand<NewCategoryViewModel>(createAction);
        }

        public ICommand Create { get; set; }
    }

    public class EmptyCategoryViewModel : CategoryViewModel
    {
        public EmptyCategoryViewModel()
        {
            IsCheckable = false;
        }
    }
}
