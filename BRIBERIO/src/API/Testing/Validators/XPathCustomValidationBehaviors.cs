using System.Linq;
using HtmlAgilityPack;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;

namespace BRIBERIO.API.Testing.Validators
{
    public class XPathCustomValidationBehavior : CustomValidationBehavior
    {
        public XPathCustomValidationBehavior()
        {
            Method = Resource.Validation_Method_XPath_Equals;
        }

        protected override string ExecuteQuery(IWebPage pageBrowser, IStateMachine stateMachine, string[] query)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(pageBrowser.GetHtml());
            // Only the first query is used. The result is the first matching node's text, or an
            // empty string when nothing matches.
            var queryResult = doc.DocumentNode.SelectSingleNode(query.FirstOrDefault()); //I think we can use only one query for this validator
            return queryResult != null ? queryResult.InnerText : "";
        }
    }


    public class XPathExistCustomValidationBehavior : CustomValidationBehavior
    {
        public XPathExistCustomValidationBehavior()
        {
            Method = Resource.Validation_Method_XPath_Exist;
        }

        protected override string ExecuteQuery(IWebPage webPage, IStateMachine stateMachine, string[] query)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(webPage.GetHtml());
            // "true" needs at least one match. No match, where SelectNodes returns null, gives
            // "false".
            var queryResult = doc.DocumentNode.SelectNodes(query.FirstOrDefault()); //I think we can use only one query for this validator
            return queryResult != null && queryResult.Count > 0 ? TRUE : FALSE;
        }
    }
}
