using HtmlAgilityPack;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Common;
using BRIBERIO.ViewModel;

namespace BRIBERIO.API.Testing.Validators
{
    /// <summary>
    /// Any match for the Zend error XPath makes the step an Error.
    /// </summary>
    public class ZendErrorValidationBehavior : IValidationBehavior
    {
        public IComponentState Validate(IValidator validator, IWebPage webPage, IStateMachine stateMachine)
        {
            var componentState = new ComponentState();
            var doc = new HtmlDocument();
            doc.LoadHtml(webPage.GetHtml());
            componentState.Logs.Add(ComponentMessagesPool.GetZendValidationStartingMessage());

            var zendNodeCollection = doc.DocumentNode.SelectNodes(SystemResource.ZendErrorXpath);
            // SelectNodes returns null when nothing matches, so a null collection means the check
            // passes.
            if (zendNodeCollection != null)
            {
                componentState.ComponentStatus = ComponentStatusValue.Error;
                // The whole page text is reported as a single message, not just the text of the
                // matched nodes.
                componentState.Errors.Add(ComponentMessagesPool.GetMessage(doc.DocumentNode.InnerText));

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
