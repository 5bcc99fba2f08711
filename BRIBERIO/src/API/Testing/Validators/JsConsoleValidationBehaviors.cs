using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Common;
using BRIBERIO.Extensions;
using BRIBERIO.ViewModel;

namespace BRIBERIO.API.Testing.Validators
{
    /// <summary>
    /// Every console check starts from Successed. A subclass only lowers the status when the
    /// browser adapter reports messages.
    /// </summary>
    public abstract class AbstractJsConsoleValidationBehavior : IValidationBehavior
    {
        public IComponentState Validate(IValidator validator, IWebPage webPage, IStateMachine stateMachine)
        {
            var componentState = new ComponentState();
            var browserAdapter = webPage.GetBrowserAdapter();
            componentState.ComponentStatus = ComponentStatusValue.Successed;

            return reworkComponentState(componentState, browserAdapter);
        }

        protected abstract ComponentState reworkComponentState(ComponentState componentState, IBrowserAdapter browserAdapter);
    }

    public class JsConsoleWarningsValidationBehavior : AbstractJsConsoleValidationBehavior
    {
        protected override ComponentState reworkComponentState(ComponentState componentState, IBrowserAdapter browser)
        {
            componentState.Logs.Add(ComponentMessagesPool.GetJsConsoleWarningsValidationStartingMessage());

            // A null adapter leaves the lists empty, so the check passes rather than fails.
            if (browser != null)
                componentState.Warnings.AddRange(browser.ComponentState.Warnings);
            // Warnings only give Warning and never Error, so a warning-only page does not fail a
            // step through this check.
            if (componentState.Warnings.Count > 0)
                componentState.ComponentStatus = ComponentStatusValue.Warning;

            // The success log is added only when no warning changed the status.
            if (componentState.ComponentStatus == ComponentStatusValue.Successed)
                componentState.Logs.Add(ComponentMessagesPool.GetSuccessfullValidationMessage());

            return componentState;
        }
    }

    public class JsConsoleErrorsValidationBehavior : AbstractJsConsoleValidationBehavior
    {
        protected override ComponentState reworkComponentState(ComponentState componentState, IBrowserAdapter browser)
        {
            componentState.Logs.Add(ComponentMessagesPool.GetJsConsoleErrorsValidationStartingMessage());

            // Only the adapter's errors are copied here. Its warnings are left to the warnings
            // behavior.
            if (browser != null)
                componentState.Errors.AddRange(browser.ComponentState.Errors);
            if (componentState.Errors.Count > 0)
                componentState.ComponentStatus = ComponentStatusValue.Error;

            if (componentState.ComponentStatus == ComponentStatusValue.Successed)
                componentState.Logs.Add(ComponentMessagesPool.GetSuccessfullValidationMessage());

            return componentState;
        }
    }
}
