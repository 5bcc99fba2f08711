using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BRIBERIO.Abstract;
using BRIBERIO.Chromium;
using BRIBERIO.Ioc;
using BRIBERIO.Tools.Js;
using BRIBERIO.Utils.Extensions;
using Xunit;

namespace BRIBERIO.Tests
{
    /// <summary>
    /// The browser adapter as the runner makes it, on pages served on 127.0.0.1.
    /// </summary>
    public class BrowserAdapterTests : IDisposable
    {
        /// <summary>
        /// The page holds one image that loads, one that answers 404, and a script that logs and
        /// then throws, so a single load yields requests, a console warning and an error.
        /// </summary>
        private const string Page = "<html><head><title>Adapter page</title></head><body><div id='main'>text</div>" +
            "<img src='/logo.png'><img src='/missing.png'><script>console.log('page loaded'); null.boom();</script></body></html>";
        private const string SignIn = "<html><body><form method='post' action='/signin/post'><input id='login' name='login'>" +
            "<input id='password' name='password' type='password'><button id='go' type='submit'>Sign in</button></form></body></html>";

        private readonly List<string> _posted = new List<string>();
        private readonly List<string> _cookies = new List<string>();
        /// <summary>
        /// Set by the server's handler and read by the test thread, so it is volatile.
        /// </summary>
        private volatile bool _slowAnswered;
        private readonly PageServer _server;

        public BrowserAdapterTests()
        {
            TestSupport.StartAsRunner();
            _server = new PageServer(Answer);
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private Tuple<int, string> Answer(HttpListenerContext c)
        {
            switch (c.Request.Url.AbsolutePath)
            {
                case "/page":
                    // Locked because the handler fills the list while the test reads it.
                    lock (_cookies) _cookies.Add(c.Request.Headers["Cookie"]);
                    return Tuple.Create(200, Page);
                case "/slow":
                    // The two-second delay lets a test tell a wait that returned early from one
                    // that waited for this request.
                    Thread.Sleep(2000);
                    _slowAnswered = true;
                    return Tuple.Create(200, "done");
                case "/logo.png": return Tuple.Create(200, "");
                case "/signin": return Tuple.Create(200, SignIn);
                case "/signin/post":
                    lock (_posted) _posted.Add(new StreamReader(c.Request.InputStream).ReadToEnd());
                    // The test expects the adapter to follow this 302 and end on /welcome.
                    return Tuple.Create(302, "/welcome");
                case "/welcome": return Tuple.Create(200, "<html><head><title>Welcome</title></head><body><h1>Signed in</h1></body></html>");
                default: return Tuple.Create(404, "");
            }
        }

        [Fact]
        public async Task A_page_gives_its_html_requests_console_and_script_and_the_inlined_api_records_mutations()
        {
            using (var adapter = TestSupport.NewRunnerAdapter())
            {
                var url = _server.Root + "/page";
                var page = await adapter.GetWebPage(new Uri(url));

                Assert.Equal("Adapter page", page.GetTitle());
                Assert.Equal(url, page.GetUrl());
                Assert.Contains("<div id=\"main\">text</div>", page.GetHtml());
                // Requests can finish in any order, so they are sorted ordinally before comparing.
                Assert.Equal(new[] { "GET /logo.png 200", "GET /missing.png 404", "GET /page 200" },
                    page.Requests.Select(r => r.Method + " " + new Uri(r.Message).AbsolutePath + " " + r.Status).OrderBy(x => x, StringComparer.Ordinal));

                // The missing image's 404 adds no error, so the thrown TypeError is the only one.
                Assert.Contains("TypeError", Assert.Single(adapter.ComponentState.Errors).Message);
                Assert.Contains(adapter.ComponentState.Warnings, m => m.Message.StartsWith("page loaded"));

                Assert.Equal("text", page.ExecuteJs("document.getElementById('main').textContent"));
                page.ExecuteJs("document.getElementById('main').textContent = 'written'");
                Assert.Contains("<div id=\"main\">written</div>", page.GetHtml());

                var api = Assert.IsType<AwesomiumInlinedApi>(adapter.InlinedApi);
                // Setting -1 first means the range check only passes if mutated() stored a fresh
                // timestamp.
                api.MutationTimeStamp = -1;
                var before = DateTime.Now.ToMutationTimeStamp();
                page.ExecuteJs("__SVTINLINEDAPI.mutated()");
                Assert.InRange(api.MutationTimeStamp, before, DateTime.Now.ToMutationTimeStamp());
            }
        }

        [Fact]
        public async Task The_inlined_api_error_handler_is_installed_and_takes_page_errors()
        {
            using (var adapter = TestSupport.NewRunnerAdapter())
            {
                var page = await adapter.GetWebPage(new Uri(_server.Root + "/welcome"));

                // Once the handler is installed, an error passed to window.onerror must not reach
                // ComponentState.Errors.
                page.ExecuteJs(adapter.InlinedApi.GetErrorHandler());
                Assert.Equal("function", page.ExecuteJs("typeof window.onerror"));
                page.ExecuteJs("window.onerror('boom', 'page.js', 1)");
                Assert.Empty(adapter.ComponentState.Errors);
            }
        }

        [Fact]
        public async Task A_script_fills_and_submits_the_sign_in_form_and_the_adapter_lands_on_the_next_page()
        {
            using (var adapter = TestSupport.NewRunnerAdapter())
            {
                var page = await adapter.GetWebPage(new Uri(_server.Root + "/signin"));

                page.ExecuteJs(JsCodeGenerator.Input("login", "alice"));
                page.ExecuteJs(JsCodeGenerator.Input("password", "s3cret"));
                page.ExecuteJs(JsCodeGenerator.Click("go"));
                // Returns after the navigation that the submit starts, so the checks below see the
                // next page.
                page.WaitForActions(IocCore.Instance.Resolve<IStateMachine>());

                // The form posts its fields url-encoded, in page order.
                Assert.Equal(new[] { "login=alice&password=s3cret" }, _posted);
                Assert.Equal(_server.Root + "/welcome", page.GetUrl());
                Assert.Equal("Welcome", page.GetTitle());
                Assert.Contains("<h1>Signed in</h1>", page.GetHtml());
            }
        }

        [Fact]
        public async Task A_cookie_set_on_the_web_session_goes_with_the_next_page_request()
        {
            using (var adapter = TestSupport.NewRunnerAdapter())
            {
                AwesomiumWebSession.Instance.SetCookie(_server.Root + "/", new Cookie("sid", "abc"));
                await adapter.GetWebPage(new Uri(_server.Root + "/page"));

                // Exactly one request reached /page, and it carried the cookie.
                Assert.Equal(new[] { "sid=abc" }, _cookies);
            }
        }

        [Fact]
        public async Task Waiting_on_a_page_that_keeps_changing_ends_in_a_timeout()
        {
            using (var adapter = TestSupport.NewRunnerAdapter())
            {
                var page = await adapter.GetWebPage(new Uri(_server.Root + "/page"));
                // The engine here raises no DOMNodeInserted events, so the page's script reports each
                // change to the inlined API itself, as the watch script would.
                page.ExecuteJs("var ticker = setInterval(function () { document.body.appendChild(document.createElement('span')); __SVTINLINEDAPI.mutated(); }, 200)");
                try
                {
                    // A change every 200 ms leaves the page never quiet, so the wait must give up.
                    Assert.Throws<TimeoutException>(() => page.WaitForActions(IocCore.Instance.Resolve<IStateMachine>()));
                }
                finally
                {
                    // Stops the ticker even when the assertion fails.
                    page.ExecuteJs("clearInterval(ticker)");
                }
            }
        }

        /// <summary>
        /// A new document ends the first wait while its polling task still sleeps. That task, once it
        /// finds the page settled, adds its requests to the page and is held there until the second
        /// wait, for a request made just before it, has begun.
        /// </summary>
        [Fact]
        public async Task A_wait_ended_by_a_new_document_does_not_end_the_next_wait_early()
        {
            using (var adapter = TestSupport.NewRunnerAdapter())
            {
                var page = await adapter.GetWebPage(new Uri(_server.Root + "/page"));
                var stateMachine = IocCore.Instance.Resolve<IStateMachine>();
                var added = new ManualResetEventSlim();
                var release = new ManualResetEventSlim();
                // Signals the first addition, then blocks the adding task for up to ten seconds
                // until release is set.
                page.Requests.CollectionChanged += (s, e) => { added.Set(); release.Wait(10000); };

                var first = Task.Factory.StartNew(() => page.WaitForActions(stateMachine), TaskCreationOptions.LongRunning);
                // Lets the first wait start before the navigation ends it.
                Thread.Sleep(300);
                page.ExecuteJs("location.href = '/welcome'");
                await first;
                Assert.True(added.Wait(10000));

                // The request to /slow takes two seconds. If the held task's requests ended the
                // second wait, it would return before /slow answered.
                page.ExecuteJs("var x = new XMLHttpRequest(); x.open('GET', '/slow'); x.setRequestHeader('X-Requested-With', 'XMLHttpRequest'); x.send();");
                var second = Task.Factory.StartNew(() => page.WaitForActions(stateMachine), TaskCreationOptions.LongRunning);
                // Release the held task only after the second wait has begun.
                Thread.Sleep(300);
                release.Set();
                await second;

                Assert.True(_slowAnswered);
            }
        }
    }
}
