using System.Linq;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Common;
using BRIBERIO.Tools;
using BRIBERIO.ViewModel;

namespace BRIBERIO.API.Testing.Validators
{
    public class InlinedIssuesRegexValidationBehavior : IValidationBehavior
    {
        public IComponentState Validate(IValidator validator, IWebPage webPage, IStateMachine stateMachine)
        {
            var componentState = new ComponentState();
            var html = webPage.GetHtml();

            componentState.Logs.Add(ComponentMessagesPool.GetInlinedErrorValidationStartingMessage());
            var issues = RegexTool.All(html, SystemResource.InlinedIssueRegexPattern);

            // A match defaults to Warning and becomes Error if any match contains the fatal-error
            // marker. Once Error is set, later warnings do not lower it.
            if (issues.Any())
            {
                componentState.ComponentStatus = ComponentStatusValue.Warning;

                foreach (var issue in issues)
                {
                    // Only the whole match, group 0, is checked and reported.
                    if (issue[0].IndexOf(SystemResource.FATAL_ERROR, System.StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        componentState.ComponentStatus = ComponentStatusValue.Error;
                        componentState.Errors.Add(ComponentMessagesPool.GetMessage(issue[0]));
                    }
                    else
                    {
                        componentState.Warnings.Add(ComponentMessagesPool.GetMessage(issue[0]));
                    }
                }
            }
            else
            {
                componentState.ComponentStatus = ComponentStatusValue.Successed;
                componentState.Logs.Add(ComponentMessagesPool.GetSuccessfullValidationMessage());
            }

            // This check runs after the status is set, so when a "[Fiddler]" marker appears the
            // result is discarded and the exception goes to the caller.
            if (html.IndexOf("[Fiddler]", System.StringComparison.OrdinalIgnoreCase) > -1)
            {
                throw new FiddlerContentException();
            }

            return componentState;
        }
    }
}
