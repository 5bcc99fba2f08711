using BRIBERIO.Model;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    /// <summary>
    /// One validator of a page; TestPageActionHandler runs it and sets its ComponentState.
    /// </summary>
    public class ValidatorSessionRunnerNodeViewModel : AbstractSessionRunnerNodeViewModel
    {
        private Validator _validator;

        public Validator Validator
        {
            get { return _validator; }
            set { SetProperty(ref _validator, value); }
        }

        public ValidatorSessionRunnerNodeViewModel()
        {
        }

        public ValidatorSessionRunnerNodeViewModel(Validator validator)
        {
            Validator = validator;
            Name = validator.Name;
        }
    }
}
