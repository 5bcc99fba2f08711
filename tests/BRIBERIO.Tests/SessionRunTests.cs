using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.API.Browser;
using BRIBERIO.Common;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Utils;
using BRIBERIO.ViewModel.SessionRunnerModule;
using Xunit;

namespace BRIBERIO.Tests
{
    /// <summary>
    /// Session runs end to end: the runner's registrations, the browser adapter and pages served
    /// here on 127.0.0.1.
    /// </summary>
    public class SessionRunTests
    {
        /// <summary>
        /// The runner needs a view to hand the browser to. This one drops it, so runs need no
        /// window.
        /// </summary>
        private class NoView : IBrowserView
        {
            public void SetBrowserInstance(object browserInstance) { }
            public void RemoveBrowserInstance() { }
        }

        /// <summary>
        /// Serves the test site: /good, /broken (its image is missing), /missing (404), a DMS
        /// login form at /dms/login and /secret, which answers 403 until the login cookie is set.
        /// </summary>
        private static class TestSite
        {
            /// <summary>
            /// Returns the status and the body. For 302 the string is the target path, not a body.
            /// </summary>
            public static Tuple<int, string> Answer(HttpListenerContext c)
            {
                var path = c.Request.Url.AbsolutePath;
                var status = 200;
                string body = null;
                if (path == "/good")
                    body = "<html><head><title>Good</title></head><body><h1>ok</h1></body></html>";
                else if (path == "/broken")
                    body = "<html><head><title>Broken</title></head><body><img src=\"/no-such.png\"></body></html>";
                else if (path == "/dms/login")
                    body = "<html><body><form method=\"post\" action=\"/dms/login/process\"><input id=\"login\" name=\"login\">" +
                           "<input id=\"password\" name=\"password\" type=\"password\"><button id=\"login2\" type=\"submit\">Sign in</button></form></body></html>";
                else if (path == "/dms/login/process")
                {
                    // The form arrives URL-encoded, so plain field=value checks are enough for
                    // these ASCII values.
                    var form = new StreamReader(c.Request.InputStream).ReadToEnd();
                    if (form.Contains("login=admin") && form.Contains("password=secret"))
                    {
                        // With path=/ the cookie is sent to /secret as well as to /dms.
                        c.Response.AppendHeader("Set-Cookie", "auth=1; path=/");
                        return Tuple.Create(302, "/dms");
                    }
                    body = "<html><body>Wrong login or password</body></html>";
                }
                else if (path == "/favicon.ico")
                    body = "";
                else if (path == "/dms")
                    body = "<html><head><title>DMS</title></head><body>Welcome</body></html>";
                else if (path == "/secret")
                {
                    // A request without cookies has no Cookie header, so null becomes "".
                    var signed = (c.Request.Headers["Cookie"] ?? "").Contains("auth=1");
                    status = signed ? 200 : 403;
                    body = signed ? "<html><head><title>Secret</title></head><body>secret</body></html>" : "<html><body>Forbidden</body></html>";
                }
                else
                    status = 404;
                // Paths with no body, including every 404, get the generic page.
                return Tuple.Create(status, body ?? "<html><body>Not found</body></html>");
            }
        }

        /// <summary>
        /// A fresh data folder, the registrations the runner makes and UI calls run in place.
        /// </summary>
        /// <summary>
        /// Stores a site with the given pages, each checked by the requests status validator, and
        /// returns a context over them.
        /// </summary>
        private static Context StoreContext(PageServer site, string login, string password, params string[] urls)
        {
            // Page URLs are relative ("good"), so the Domain needs its trailing slash to give root
            // + "/good". Empty Login and Password mean no sign-in. New ids on each call keep these
            // records apart from ones already stored.
            var stored = new Site {Id = Guid.NewGuid().ToString("N"), Etag = "1", Name = "Test site", Domain = site.Root + "/", Login = login, Password = password};
            SiteService.Instance.Save(stored);
            // Every page gets only the requests status validator, referenced by its id.
            var siteContext = new SiteContext {SiteId = stored.Id, Pages = new List<PageContext>()};
            foreach (var url in urls)
            {
                var page = new Page {Id = Guid.NewGuid().ToString("N"), Etag = "1", Name = url, Url = url};
                PageService.Instance.Save(page);
                siteContext.Pages.Add(new PageContext
                {
                    PageId = page.Id,
                    Validators = new List<ValidatorContext> {new ValidatorContext {ValidatorId = "RequestsStatusValidator"}}
                });
            }
            return new Context {Name = "session test", Sites = new List<SiteContext> {siteContext}};
        }

        /// <summary>
        /// Records every Progress value. Wait with a timeout returns false instead of throwing, so
        /// a run that hangs past three minutes shows up as failed assertions on a partial tree. An
        /// exception inside the run is rethrown here.
        /// </summary>
        private static RootSessionRunnerNodeViewModel Run(Context context, List<double> progress)
        {
            var runner = new SessionRunnerViewModel(new NoView());
            runner.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == "Progress") progress.Add(runner.Progress);
            };
            runner.Browser = new BrowserResolver().GetBrowser("*");
            Task.Run(() => runner.Running(context)).Wait(TimeSpan.FromMinutes(3));
            return runner.SessionExplorer.Root;
        }

        /// <summary>
        /// The root has one site node, and its children are the page nodes in context order.
        /// </summary>
        private static ComponentStatusValue[] PageStatuses(RootSessionRunnerNodeViewModel root)
        {
            return root.Childs.Single().Childs.Select(x => x.ComponentStatus).ToArray();
        }

        [Fact]
        public void Run_sets_each_node_from_its_page_saves_the_snapshot_and_reaches_100()
        {
            TestSupport.StartAsRunner();
            using (var site = new PageServer(TestSite.Answer))
            {
                var progress = new List<double>();
                var root = Run(StoreContext(site, "", "", "good", "broken"), progress);

                // The site node and the root take the worst status of their pages.
                Assert.Equal(new[] {ComponentStatusValue.Successed, ComponentStatusValue.Error}, PageStatuses(root));
                Assert.Equal(ComponentStatusValue.Error, root.Childs.Single().ComponentStatus);
                Assert.Equal(ComponentStatusValue.Error, root.ComponentStatus);
                Assert.Equal(100, progress.Last());

                // The saved snapshot must keep the page order, the statuses and the failing
                // validator node with its errors.
                var snapshot = SessionSnapshotManager.Instance.GetSnapshot(root.Session);
                var pages = snapshot.Childs.Single().Childs.Cast<PageSessionRunnerNodeViewModel>().ToList();
                Assert.Equal(new[] {"good", "broken"}, pages.Select(x => x.Page.Url));
                Assert.Equal(PageStatuses(root), pages.Select(x => x.ComponentStatus).ToArray());
                Assert.IsType<ValidatorSessionRunnerNodeViewModel>(pages[1].Childs.Single());
                Assert.NotEmpty(pages[1].Childs.Single().ComponentState.Errors);
                Assert.Contains(SessionService.Instance.GetItems(), x => x.Id == root.Session.Id);
            }
        }

        [Fact]
        public void A_missing_page_fails_its_node_and_the_other_page_still_runs()
        {
            TestSupport.StartAsRunner();
            using (var site = new PageServer(TestSite.Answer))
            {
                var root = Run(StoreContext(site, "", "", "missing", "good"), new List<double>());

                Assert.Equal(new[] {ComponentStatusValue.Error, ComponentStatusValue.Successed}, PageStatuses(root));
                // A failed page does not stop the run, and the next page is still requested.
                Assert.Contains("GET /good", site.Requests);
            }
        }

        [Fact]
        public void A_site_with_a_login_signs_in_through_its_bridge_before_its_pages_are_checked()
        {
            TestSupport.StartAsRunner();
            using (var site = new PageServer(TestSite.Answer))
            {
                // /secret answers 403 until signed in, so a success shows that the sign-in ran
                // first.
                var root = Run(StoreContext(site, "admin", "secret", "secret"), new List<double>());

                Assert.Equal(new[] {ComponentStatusValue.Successed}, PageStatuses(root));
                // This is checked first because IndexOf gives -1 for a missing entry, which would
                // pass the comparison below.
                Assert.Contains("POST /dms/login/process", site.Requests);
                Assert.True(site.Requests.IndexOf("POST /dms/login/process") < site.Requests.IndexOf("GET /secret"));
            }
        }
    }
}
