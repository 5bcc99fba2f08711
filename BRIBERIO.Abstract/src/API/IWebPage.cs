/*
 * A loaded page as validators see it: its HTML, title, URL and logged requests. It can run
 * JavaScript that returns a string and wait for actions tied to a state machine.
 */
using System.Collections.ObjectModel;
using System.Web;
using BRIBERIO.Common;

namespace BRIBERIO.Abstract.API
{
    public interface IWebPage
    {
        IBrowserAdapter GetBrowserAdapter();
        string TargetUrl { get; set; }
        string GetHtml();
        string ExecuteJs(string js);
        string GetTitle();
        string GetUrl();
        ObservableCollection<RequestsLogMessage> Requests { get; set; }

        void WaitForActions(IStateMachine stateMachine);
    }
}
