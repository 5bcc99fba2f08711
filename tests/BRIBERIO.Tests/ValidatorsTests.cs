using System;
using System.Collections.Generic;
using System.Linq;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.API.Testing;
using BRIBERIO.API.Testing.Validators;
using BRIBERIO.Common;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using Xunit;

namespace BRIBERIO.Tests
{
    /// <summary>
    /// Each validation behavior on pages served on 127.0.0.1 and loaded through the browser adapter,
    /// registered as the runner registers it.
    /// </summary>
    public class ValidatorsTests : IDisposable
    {
        private const string Home = "<html><head><title>Home</title></head><body><h1>Welcome</h1><div id='main'>text</div></body></html>";
        /// <summary>
        /// A fatal-error block: an HTML table whose header cell holds the message.
        /// </summary>
        private const string XdebugFatal = "<br /><font size='1'><table class='xdebug-error xe-fatal-error' dir='ltr' border='1' cellspacing='0' cellpadding='1'>" +
            "<tr><th align='left' bgcolor='#f57900' colspan='5'>( ! ) Fatal error: Call to undefined function boom() in /var/www/index.php on line 3</th></tr></table></font>";

        /// <summary>
        /// Maps a path to its status and body. For 302 the body is the target path.
        /// "/plain-then-fatal" puts a table with a matching class but no header cell before the
        /// fatal block. The console pages only log text, and one of them has "TypeError" in it.
        /// </summary>
        private static readonly Dictionary<string, Tuple<int, string>> Pages = new Dictionary<string, Tuple<int, string>>
        {
            { "/home", Page(200, Home) },
            { "/fatal", Page(200, "<html><body>" + XdebugFatal + "</body></html>") },
            { "/zend", Page(500, "<html><body><h1>An error occurred</h1><h2>Application error</h2></body></html>") },
            { "/inline-warning", Page(200, "<html><body><br />\n<b>Warning</b>:  Division by zero in <b>/var/www/a.php</b> on line <b>7</b><br />ok</body></html>") },
            { "/inline-fatal", Page(200, "<html><body><br />\n<b>Warning</b>:  Division by zero in <b>/var/www/a.php</b> on line <b>7</b><br />\n<b>Fatal error</b>:  Allowed memory size exhausted in <b>/var/www/a.php</b> on line <b>9</b><br /></body></html>") },
            { "/moved", Page(302, "/home") },
            { "/with-404", Page(200, "<html><body><img src='/missing.png' /></body></html>") },
            { "/with-400", Page(200, "<html><body><img src='/bad.png' /></body></html>") },
            { "/missing.png", Page(404, "") },
            { "/bad.png", Page(400, "") },
            { "/plain-then-fatal", Page(200, "<html><body><table class='xe-warning'><tr><td>note</td></tr></table>" + XdebugFatal + "</body></html>") },
            { "/console-error", Page(200, "<html><body><script>console.log('TypeError: x is not a function');</script></body></html>") },
            { "/console-warning", Page(200, "<html><body><script>console.log('just a note');</script></body></html>") },
        };

        private static Tuple<int, string> Page(int status, string body) => Tuple.Create(status, body);

        private readonly PageServer _server;
        private readonly string _root;

        public ValidatorsTests()
        {
            // The runner registrations come before the server and any adapter.
            TestSupport.StartAsRunner();
            _server = new PageServer(Pages);
            _root = _server.Root;
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// Loads the page in a new adapter and runs one validator on it, as a session run's page step does.
        /// </summary>
        private IComponentState Run(string path, Type behavior, string query = null, string expected = null)
        {
            // Each run loads the page in its own adapter, which is disposed once the validator is
            // done.
            using (var adapter = TestSupport.NewRunnerAdapter())
            {
                var page = adapter.GetWebPage(new Uri(_root + path)).Result;
                var validator = new Validator { Name = path, Behavior = behavior, Query = query, ExpectedResult = expected };
                // IStateMachine comes from the registrations made by StartAsRunner.
                return new PageTest(validator, IocCore.Instance.Resolve<IStateMachine>()).Test(null, page);
            }
        }

        /// <summary>
        /// Maps a method name as stored on a validator to its behavior type. First throws on an
        /// unmapped name.
        /// </summary>
        private static Type Method(string name) => MethodToValidatorMapper.Map.First(x => x.Name == name).Type;

        [Fact]
        public void XPath_equals_passes_on_the_node_text_and_XPath_exists_fails_on_a_missing_node()
        {
            Assert.Equal(ComponentStatusValue.Successed, Run("/home", Method("xpath equals"), "//h1", "Welcome").ComponentStatus);
            var missing = Run("/home", Method("xpath exists"), "//h2", "true");
            Assert.Equal(ComponentStatusValue.Error, missing.ComponentStatus);
            // A missing node evaluates to false, which is compared with the expected "true".
            Assert.Contains("Actual result: false", missing.Errors.Single().Message);
        }

        [Fact]
        public void Fatal_error_blocks_and_the_Zend_error_page_are_errors()
        {
            var fatal = Run("/fatal", typeof(FatalErrorValidationBehavior));
            Assert.Equal(ComponentStatusValue.Error, fatal.ComponentStatus);
            Assert.Contains("Call to undefined function boom()", fatal.Errors.Single().Message);
            // A page without the block passes.
            Assert.Equal(ComponentStatusValue.Successed, Run("/home", typeof(FatalErrorValidationBehavior)).ComponentStatus);
            Assert.Equal(ComponentStatusValue.Error, Run("/zend", typeof(ZendErrorValidationBehavior)).ComponentStatus);
        }

        [Fact]
        public void An_inlined_warning_is_a_warning_and_an_inlined_fatal_error_makes_the_step_an_error()
        {
            var warning = Run("/inline-warning", typeof(InlinedIssuesRegexValidationBehavior));
            // Warnings alone give a Warning status.
            Assert.Equal(ComponentStatusValue.Warning, warning.ComponentStatus);
            Assert.Contains("Division by zero", warning.Warnings.Single().Message);
            var fatal = Run("/inline-fatal", typeof(InlinedIssuesRegexValidationBehavior));
            Assert.Equal(ComponentStatusValue.Error, fatal.ComponentStatus);
            // With one warning and one fatal error, the error decides the status and the warning
            // is kept.
            Assert.Single(fatal.Errors);
            Assert.Single(fatal.Warnings);
        }

        [Fact]
        public void A_mismatched_expected_url_is_only_a_warning()
        {
            var state = Run("/moved", typeof(ExpectedUrlValidationBehavior));
            Assert.Equal(ComponentStatusValue.Warning, state.ComponentStatus);
            // After the redirect, the warning names the requested path.
            Assert.Contains("/moved", state.Warnings.Single().Message);
            Assert.Equal(ComponentStatusValue.Successed, Run("/home", typeof(ExpectedUrlValidationBehavior)).ComponentStatus);
        }

        [Fact]
        public void A_fatal_error_block_is_reported_after_a_matched_block_without_a_header_cell()
        {
            var fatal = Run("/plain-then-fatal", typeof(FatalErrorValidationBehavior));
            Assert.Equal(ComponentStatusValue.Error, fatal.ComponentStatus);
            Assert.Contains("Call to undefined function boom()", fatal.Errors.Single().Message);
        }

        [Fact]
        public void A_404_request_and_a_400_request_fail()
        {
            var failed = Run("/with-404", typeof(RequestsStatusValidationBehavior));
            Assert.Equal(ComponentStatusValue.Error, failed.ComponentStatus);
            // Each failed request is reported as "path - HTTP status". A 400 counts as a failure
            // just as a 404 does.
            Assert.Contains("/missing.png - HTTP 404", failed.Errors.Single().Message);
            Assert.Equal(ComponentStatusValue.Error, Run("/with-400", typeof(RequestsStatusValidationBehavior)).ComponentStatus);
        }

        [Fact]
        public void JS_console_errors_fail_and_console_warnings_only_warn()
        {
            // A logged line with "TypeError" counts as a console error. A plain line counts only
            // as a warning, and the errors validator passes on it.
            Assert.Equal(ComponentStatusValue.Error, Run("/console-error", typeof(JsConsoleErrorsValidationBehavior)).ComponentStatus);
            Assert.Equal(ComponentStatusValue.Warning, Run("/console-warning", typeof(JsConsoleWarningsValidationBehavior)).ComponentStatus);
            Assert.Equal(ComponentStatusValue.Successed, Run("/console-warning", typeof(JsConsoleErrorsValidationBehavior)).ComponentStatus);
        }

        [Fact]
        public void JS_exist_finds_an_element_and_JS_evaluate_runs_the_steps_and_the_native_validators()
        {
            // "%NEW_STEP%" splits the query into steps run in order, and the last step's result is
            // compared with the expected value.
            Assert.Equal(ComponentStatusValue.Successed, Run("/home", Method("js exist"), "String(document.getElementById('main'))", "true").ComponentStatus);
            Assert.Equal(ComponentStatusValue.Successed, Run("/home", Method("js evaluate"), "document.getElementById('main').innerHTML = 'done';%NEW_STEP%'true'", "true").ComponentStatus);
        }

        [Fact]
        public void JS_exist_fails_on_an_earlier_subquery_that_finds_nothing_and_JS_evaluate_on_a_false_step_or_a_throwing_native_validator()
        {
            // The first subquery yields "null", so js exist fails even though the later one finds
            // the element.
            Assert.Equal(ComponentStatusValue.Error, Run("/home", Method("js exist"), "String(document.getElementById('none'))%NEW_STEP%String(document.getElementById('main'))", "true").ComponentStatus);
            Assert.Equal(ComponentStatusValue.Error, Run("/home", Method("js evaluate"), "'false'", "true").ComponentStatus);
            // The script returns 'true', yet the step fails: a native validator run after the
            // steps throws on the text written into the page.
            Assert.Equal(ComponentStatusValue.Error, Run("/home", Method("js evaluate"), "document.getElementById('main').innerHTML = '[Fiddler] note'; 'true'", "true").ComponentStatus);
        }
    }
}
