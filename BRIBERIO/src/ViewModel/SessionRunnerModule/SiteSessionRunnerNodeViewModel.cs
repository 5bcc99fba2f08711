/*
 * Runs one site's part of a session tree. RunInner first signs in through runLogin when the site
 * has a login, then runChilds runs each page node in turn on the same adapter that did the
 * sign-in. Each step writes to the node's ComponentState logs and errors. The node's status is
 * rolled up from its pages when the run ends, however it ends.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Newtonsoft.Json;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Common;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Tools.Js;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    /// <summary>
    /// One site of a session; its children are the site's pages. A site with a login signs in
    /// through a signing bridge before its pages run.
    /// </summary>
    public class SiteSessionRunnerNodeViewModel : AbstractSessionRunnerNodeViewModel
    {
        /// <summary>
        /// Not saved in the snapshot: it holds the site's password.
        /// </summary>
        [JsonIgnore]
        public Site Site { get; set; }

        /// <summary>
        /// After loading from a snapshot, Site is null because it is ignored by JSON, so RunInner
        /// must not be called on such a node.
        /// </summary>
        public SiteSessionRunnerNodeViewModel()
        {
        }

        public SiteSessionRunnerNodeViewModel(SiteContext context)
        {
            Site = context.Site;
            Name = context.Site.ToString();
            foreach (var pageContext in context.Pages)
            {
                Childs.Add(new PageSessionRunnerNodeViewModel(pageContext));
            }
        }

        /// <summary>
        /// pageDone is called once for every page, run or not.
        /// </summary>
        public async Task RunInner(IBrowserAdapter adapter, IStateMachine stateMachine, Action pageDone)
        {
            TimingViewModel.Start();
            try
            {
                // The || short-circuits: a site with an empty Login never calls runLogin and goes
                // straight to its pages.
                if (string.IsNullOrEmpty(Site.Login) || await runLogin(adapter, stateMachine))
                {
                    await runChilds(adapter, stateMachine, pageDone);
                }
                else
                {
                    // On a failed sign-in no page runs, but each child is marked Unreachable and
                    // pageDone is still called once per child, so the caller's count of done pages
                    // matches the page count.
                    Fail(ComponentStatusValue.Error, Resource.SiteSessionRunnerNodeViewModel_RunInner_Unable_to_signing_in_to_site__);
                    foreach (var page in Childs)
                    {
                        page.ComponentState.ComponentStatus = ComponentStatusValue.Unreachable;
                        pageDone();
                    }
                }
            }
            finally
            {
                TimingViewModel.Stop();
                // This runs in finally, so it also runs when a stop throws. For example, a site
                // failed with Error whose pages are Unreachable ends as Error, the last value in
                // Severity.
                UpdateStatus();
            }
        }

        /// <summary>
        /// Tries the signing bridges in turn: the first whose login page has its login input is
        /// filled in and submitted. Signed in unless the browser ends on the login or fail url.
        /// </summary>
        private async Task<bool> runLogin(IBrowserAdapter adapter, IStateMachine stateMachine)
        {
            ComponentState.Logs.Add(new ComponentMessage {Message = Resource.SiteSessionRunnerNodeViewModel_runLogin_Signing_in_to_ + Site.Domain});
            try
            {
                // Bridges are tried in stored order, but only the first one whose page has the
                // login input is used; a failed attempt there returns false without trying later
                // bridges.
                foreach (var bridge in SigningBridgeService.Instance.GetItems())
                {
                    // LoginUrl is resolved against Site.Domain: a relative path joins the domain,
                    // while an absolute LoginUrl replaces it.
                    var page = await adapter.GetWebPage(new Uri(new Uri(Site.Domain), bridge.LoginUrl));
                    var html = new HtmlDocument();
                    html.LoadHtml(page.GetHtml());
                    if (html.GetElementbyId(bridge.LoginInputId) == null)
                    {
                        continue;
                    }

                    page.ExecuteJs(JsCodeGenerator.Input(bridge.LoginInputId, Site.Login));
                    page.ExecuteJs(JsCodeGenerator.Input(bridge.PasswordInputId, Site.Password));
                    page.ExecuteJs(JsCodeGenerator.Click(bridge.SignInButtonId));
                    page.WaitForActions(stateMachine);

                    // The URL is read only after WaitForActions returns, so the check sees the
                    // page the submit ended on.
                    var url = page.GetUrl();
                    // The check uses Contains, not equality: with LoginUrl "/login", a final url
                    // ".../login?err=1" counts as failed.
                    if (url.Contains(bridge.LoginFailUrl) || url.Contains(bridge.LoginUrl))
                    {
                        ComponentState.Errors.Add(new ComponentMessage {Message = Resource.Message_Login_attempt_is_failed});
                        return false;
                    }
                    return true;
                }
                // This is reached only when no bridge's login page had its login input; the method
                // then returns false.
                ComponentState.Errors.Add(new ComponentMessage {Message = Resource.Error_login_page_is_not_found});
            }
            catch (OperationCanceledException)
            {
                // Rethrown so a stop ends the whole run instead of counting as a failed sign-in.
                throw;
            }
            catch (Exception e)
            {
                ComponentState.Errors.Add(new ComponentMessage {Message = e.Message});
            }
            return false;
        }

        private async Task runChilds(IBrowserAdapter adapter, IStateMachine stateMachine, Action pageDone)
        {
            ComponentState.Logs.Add(new ComponentMessage {Message = Resource.SiteSessionRunnerNodeViewModel_runLogin_Validation_starting_of_ + Site.Domain});
            // OfType skips any child that is not a page node. A stop thrown from one page leaves
            // this loop, so later pages are neither run nor passed to pageDone.
            foreach (var page in Childs.OfType<PageSessionRunnerNodeViewModel>())
            {
                await page.RunInner(adapter, stateMachine, Site.Domain);
                pageDone();
            }
        }
    }
}
