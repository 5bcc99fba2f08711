using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.ValidatorModule
{
    public class ValidatorListItemViewModel : AbstractListItemViewModel<Validator>
    {
    }

    /// <summary>
    /// Validators screen: the native validators first, then the stored ones, which are added
    /// and edited in the validator editor.
    /// </summary>
    public class ValidatorListViewModel : AbstractListViewModel<ValidatorListItemViewModel, Validator>
    {
        public ValidatorListViewModel(ValidatorService service) : base(service)
        {
        }

        protected override void OpenEditor(ValidatorListItemViewModel item, bool isNew)
        {
            WindowsHelper.CreateValidatorEditor(isNew ? Resource.Title_Create_validator : Resource.Title_Edit_validator, item, this);
        }
    }
}
