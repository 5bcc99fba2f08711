using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.ViewModel.SessionRunnerModule;

namespace BRIBERIO.API.Testing
{
    /// <summary>
    /// Runs one validator on a loaded page.
    /// </summary>
    public class PageTest
    {
        private readonly IValidator _validator;
        private readonly IStateMachine _stateMachine;

        public PageTest(IValidator validator, IStateMachine stateMachine)
        {
            _validator = validator;
            _stateMachine = stateMachine;
        }

        public IComponentState Test(PageSessionRunnerNodeViewModel page, IWebPage webPage)
        {
            return _validator.Validate(webPage, _stateMachine);
        }
    }
}
