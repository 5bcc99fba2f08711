using System.Linq;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Common;
using BRIBERIO.Extensions;
using BRIBERIO.ViewModel;

namespace BRIBERIO.API.Testing.Validators
{
    public class RequestsStatusValidationBehavior : IValidationBehavior
    {
        /// <summary>
        /// Statuses of 400 and above count as failures. A 400, 404 or 500 response fails.
        /// </summary>
        public IComponentState Validate(IValidator validator, IWebPage webPage, IStateMachine stateMachine)
        {
            var requests = webPage.Requests.Where(x => x.Status >= 400);

            var componentState = new ComponentState();
            componentState.Logs.Add(ComponentMessagesPool.GetFailedRequestsValidationStartingMessage());
            // Any failing request makes the whole step an Error, with one error message per
            // request. If none fail, the status is Successed.
            if (requests != null && requests.Any())
            {
                componentState.ComponentStatus = ComponentStatusValue.Error;
                componentState.Errors.AddRange(requests.Select(ComponentMessagesPool.GetFailedRequestMessage));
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
