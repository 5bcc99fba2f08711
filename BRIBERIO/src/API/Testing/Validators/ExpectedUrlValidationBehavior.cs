using System;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Common;
using BRIBERIO.Utils.Extensions;
using BRIBERIO.ViewModel;

namespace BRIBERIO.API.Testing.Validators
{
    public class ExpectedUrlValidationBehavior : IValidationBehavior
    {
        public IComponentState Validate(IValidator validator, IWebPage webPage, IStateMachine stateMachine)
        {
            var componentState = new ComponentState();
            componentState.Logs.Add(ComponentMessagesPool.GetExpectedUrlValidationStartingMessage());

            // Both addresses have their domain removed before comparing, so the same path on
            // another host still matches.
            var url = webPage.GetUrl().ClearDomain();
            var expected = webPage.TargetUrl.ClearDomain();

            // A mismatch is only a Warning and not an Error, so a redirect does not fail the step.
            if (!url.Equals(expected, StringComparison.OrdinalIgnoreCase))
            {
                componentState.ComponentStatus = ComponentStatusValue.Warning;
                componentState.Warnings.Add(ComponentMessagesPool.GetExpectedUrlValidationWarningMessage(expected, url));
            }
            else
            {
                componentState.ComponentStatus = ComponentStatusValue.Successed;
                componentState.Logs.Add(ComponentMessagesPool.GetSuccessfullValidationMessage());
            }

            return componentState;
        }
    }
}
