/*
 * Checks a validator against a page and state machine and returns the resulting component state.
 */
using BRIBERIO.Abstract.API;

namespace BRIBERIO.Abstract.Validation
{
    public interface IValidationBehavior
    {
        IComponentState Validate(IValidator validator, IWebPage page, IStateMachine stateMachine);
    }
}
