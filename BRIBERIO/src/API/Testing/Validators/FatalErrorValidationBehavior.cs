using System.Linq;
using HtmlAgilityPack;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Common;
using BRIBERIO.ViewModel;

namespace BRIBERIO.API.Testing.Validators
{
    public class FatalErrorValidationBehavior : IValidationBehavior
    {
        public IComponentState Validate(IValidator validator, IWebPage webPage, IStateMachine stateMachine)
        {
            var componentState = new ComponentState();
            var html = webPage.GetHtml();

            var doc = new HtmlDocument();
            doc.LoadHtml(html);


            // The status starts as Ignored and is always replaced below, by Error or by Successed.
            componentState.ComponentStatus = ComponentStatusValue.Ignored;
            componentState.Logs.Add(ComponentMessagesPool.GetFatalErrorValidationStartingMessage());

            var fatalErrorNode = doc.DocumentNode.SelectNodes(SystemResource.fatal_errors_xpath);
            var warningNode = doc.DocumentNode.SelectNodes(SystemResource.warnings_xpath);
            var deprecatedNode = doc.DocumentNode.SelectNodes(SystemResource.deprecated_xpath);
            // Matches from all three queries, including warnings and deprecation notices, are
            // added as errors, so any of them makes the step an Error.
            checkNodes(componentState.Errors, fatalErrorNode);
            checkNodes(componentState.Errors, warningNode);
            checkNodes(componentState.Errors, deprecatedNode);

            if (componentState.Errors.Any())
            {
                componentState.ComponentStatus = ComponentStatusValue.Error;
            }
            else
            {
                componentState.ComponentStatus = ComponentStatusValue.Successed;
                componentState.Logs.Add(ComponentMessagesPool.GetSuccessfullValidationMessage());
            }

            return componentState;
        }

        private void checkNodes(System.Collections.ObjectModel.ObservableCollection<ComponentMessage> messages, HtmlNodeCollection collection)
        {

            // SelectNodes returns null when nothing matches, so null is treated as no issues.
            if (collection != null && collection.Count > 0)
            {
                foreach (var par in collection)
                {
                    // Within each matched block, only header cells with this background color are
                    // taken as messages.
                    HtmlNodeCollection nodes = par.SelectNodes(".//th[@bgcolor='#f57900']");
                    // A block with no such cell gives null here and adds no message.
                    foreach (var node in nodes ?? Enumerable.Empty<HtmlNode>())
                    {
                        messages.Add(new ComponentMessage { Message = node.InnerText });
                    }
                }
            }
        }
    }
}
