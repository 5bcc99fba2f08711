using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.IOC;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Utils;
using BRIBERIO.ViewModel;
using BRIBERIO.ViewModel.Common;
using BRIBERIO.ViewModel.ContextModule;
using BRIBERIO.ViewModel.PageModule;
using BRIBERIO.ViewModel.Process;
using BRIBERIO.ViewModel.Schedule;
using BRIBERIO.ViewModel.SessionModule;
using BRIBERIO.ViewModel.SessionRunnerModule;
using BRIBERIO.ViewModel.SettingsModule;
using BRIBERIO.ViewModel.SiteModule;
using BRIBERIO.ViewModel.ValidatorModule;
using Xunit;

namespace BRIBERIO.Tests
{
    public class ViewModelsTests : IDisposable
    {
        /// <summary>
        /// Every window WindowsHelper opens: ShowDialog hands the view model to the test's Show.
        /// </summary>
        private class FakeWindow : ISiteEditor, IPageEditor, IValidatorEditor, IContextEditor, IContextImportWindow, IContextCloneWindow, IScheduleEditor, ISessionWindow
        {
            public EventHandler OnClosing { get; set; }
            public object DataContext { get; set; }
            public void Close() { Closed++; }
            /// <summary>
            /// Runs the test's handler synchronously and reports success, so the command that
            /// opened the dialog returns only after the edit and save have run.
            /// </summary>
            public bool? ShowDialog() { Show(DataContext); return true; }
        }

        private class Notifications : IUserNotificationAdapter, IUiAdapter
        {
            public List<string> Shown = new List<string>();
            public void Show(string message) { Shown.Add(message); }
            /// <summary>
            /// Runs UI-marshalled work at once on the calling thread, so notifications are in Shown
            /// when the command returns.
            /// </summary>
            public void Invoke(Action action) { action(); }
        }

        /// <summary>
        /// Static because the IoC container creates the windows, so a test can only reach them
        /// through shared fields. xUnit runs the tests of one class one at a time, so these are not
        /// raced within this class.
        /// </summary>
        private static Action<object> Show;
        /// <summary>
        /// Counts window closes across a test. It is reset in the constructor, and a refused save
        /// must leave it at 0.
        /// </summary>
        private static int Closed;
        private static readonly Notifications Notes = new Notifications();

        public ViewModelsTests()
        {
            // Each test gets its own empty data directory, so the Single, Empty and Count
            // assertions see only the items that test stored.
            FilesSettings.DataDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(FilesSettings.DataDirectory);
            IocCore.Instance.Register(new NativeIocActivator());
            IocCore.Instance.RegisterInstance<IUserNotificationAdapter>(Notes);
            IocCore.Instance.RegisterInstance<IUiAdapter>(Notes);
            IocCore.Instance.RegisterInstance<AbstractItemService<Site>>(SiteService.Instance);
            IocCore.Instance.RegisterInstance<AbstractItemService<Page>>(PageService.Instance);
            IocCore.Instance.RegisterInstance<AbstractItemService<Validator>>(ValidatorService.Instance);
            IocCore.Instance.RegisterType<ISiteEditor, FakeWindow>();
            IocCore.Instance.RegisterType<IPageEditor, FakeWindow>();
            IocCore.Instance.RegisterType<IValidatorEditor, FakeWindow>();
            IocCore.Instance.RegisterType<IContextEditor, FakeWindow>();
            IocCore.Instance.RegisterType<IContextImportWindow, FakeWindow>();
            IocCore.Instance.RegisterType<IContextCloneWindow, FakeWindow>();
            IocCore.Instance.RegisterType<IScheduleEditor, FakeWindow>();
            IocCore.Instance.RegisterType<ISessionWindow, FakeWindow>();
            // Notes is shared by all tests, so messages from earlier tests are cleared here.
            Notes.Shown.Clear();
            Closed = 0;
        }

        /// <summary>
        /// The list view models listen to the shared services; they must not refresh in later tests.
        /// </summary>
        public void Dispose()
        {
            // The services are singletons and keep their OnInvalidated handlers. Without this,
            // list view models from finished tests would keep refreshing against later tests'
            // data.
            SiteService.Instance.OnInvalidated = PageService.Instance.OnInvalidated = ValidatorService.Instance.OnInvalidated =
                ContextService.Instance.OnInvalidated = SessionService.Instance.OnInvalidated = ScheduleService.Instance.OnInvalidated =
                RunnerProcessService.Instance.OnInvalidated = CategoryService.Instance.OnInvalidated = null;
        }

        private static void Edit<T>(Action<T> edit) where T : BRIBERIO.ViewModel.Abstractions.AbstractWindowViewModel
        {
            // Applies the edits and then saves. A successful save closes the window and increments
            // Closed.
            Show = vm => { edit((T)vm); ((T)vm).Save.Execute(null); };
        }

        private static Site StoredSite(string name)
        {
            return SiteService.Instance.Save(new Site { Id = Guid.NewGuid().ToString("N"), Name = name, Domain = "http://" + name + ".test" });
        }

        [Fact]
        public void Sites_are_added_edited_and_deleted_through_the_site_editor()
        {
            var list = new SiteListViewModel(SiteService.Instance);
            Edit<SiteEditViewModel>(e => { e.Name = "Shop"; e.Domain = "http://shop.test"; });
            list.Add.Execute(null);
            Assert.Equal("Shop", Assert.Single(list.Items).Model.Name);

            list.Items[0].Selected = true;
            Edit<SiteEditViewModel>(e => e.Name = "Shop 2");
            list.Edit.Execute(null);
            Assert.Equal("Shop 2", Assert.Single(SiteService.Instance.GetItems()).Name);
            // One close for the add dialog and one for the edit dialog.
            Assert.Equal(2, Closed);

            list.Delete.Execute(null);
            Assert.Empty(list.Items);
            Assert.Empty(SiteService.Instance.GetItems());
        }

        [Fact]
        public void Renaming_a_site_to_a_taken_name_is_refused_with_its_message()
        {
            StoredSite("first");
            StoredSite("second");
            var list = new SiteListViewModel(SiteService.Instance);
            var second = list.Items.Single(x => x.Model.Name == "second");
            // Differs from "first" only in case, so the duplicate check is expected to ignore
            // case.
            var editor = new SiteEditViewModel(new FakeWindow(), second, list) { Name = "FIRST" };

            editor.Save.Execute(null);

            // The indexer returns the validation error for the named property.
            Assert.Equal("The site with same name is already exist", editor["Name"]);
            Assert.Equal(0, Closed);
            Assert.Contains(SiteService.Instance.GetItems(), x => x.Name == "second");
        }

        [Fact]
        public void Pages_are_added_in_the_page_editor_and_filtered_by_text()
        {
            var list = new PageListViewModel(PageService.Instance);
            Edit<PageEditViewModel>(e => { e.Name = "Home"; e.Url = "/"; });
            list.Add.Execute(null);
            Edit<PageEditViewModel>(e => { e.Name = "About us"; e.Url = "/about"; });
            list.Add.Execute(null);

            list.Filter = "about";

            Assert.Equal("About us", Assert.Single(list.Items).Model.Name);
            Assert.Equal(2, PageService.Instance.GetStoredItems().Count);
        }

        [Fact]
        public void The_validator_editor_stores_a_mapped_method_and_refuses_an_unknown_one()
        {
            var list = new ValidatorListViewModel(ValidatorService.Instance);
            // The list already holds built-in validators that are never stored, so the new one is
            // counted on top of them.
            var natives = list.Items.Count;
            Edit<ValidatorEditViewModel>(e => { e.Name = "Title"; e.Method = "no such method"; });
            list.Add.Execute(null);
            // An unmapped method only shows this message and stores nothing.
            Assert.Equal(new[] { "This validator type is not defined" }, Notes.Shown);

            // Index 1 of Methods lines up with index 1 of MethodToValidatorMapper.Map, as the
            // assertion below checks.
            Edit<ValidatorEditViewModel>(e => { e.Name = "Title"; e.Method = e.Methods[1].Name; e.Query = "//title"; });
            list.Add.Execute(null);

            var stored = Assert.Single(ValidatorService.Instance.GetStoredItems());
            Assert.Equal(BRIBERIO.Common.MethodToValidatorMapper.Map.ElementAt(1).Name, stored.Method);
            Assert.Equal(natives + 1, list.Items.Count);
        }

        [Fact]
        public void The_context_editor_loads_the_tree_when_it_opens_and_saves_it_as_ids()
        {
            var site = StoredSite("shop");
            var page = PageService.Instance.Save(new Page { Id = "p1", Name = "Home", Url = "/" });
            // GetItems includes the built-in validators even when none are stored, so First has
            // something to return.
            var validator = ValidatorService.Instance.GetItems().First();
            ContextService.Instance.Save(new Context { Id = "c1", Name = "Smoke", Sites = new List<SiteContext> {
                new SiteContext { SiteId = site.Id, Pages = new List<PageContext> { new PageContext { PageId = page.Id, Validators = new List<ValidatorContext>() } } } } });
            var list = new ContextListViewModel(ContextService.Instance);
            list.Items[0].Selected = true;

            Edit<ContextEditViewModel>(e =>
            {
                // The tree loads in the background. The test waits up to 10 s for Processing to
                // clear before walking it.
                Assert.True(SpinWait.SpinUntil(() => !e.Processing, 10000));
                var pageNode = e.ContextElementViewModel[0].Children.Single().Children.Single();
                pageNode.Children.Add(new ContextElementViewModel { Model = validator });
            });
            list.Edit.Execute(null);

            var saved = ContextService.Instance.GetStoredItems().Single();
            var savedSite = saved.Sites.Single();
            Assert.Equal(site.Id, savedSite.SiteId);
            // Only ids are persisted. The resolved Site object is not stored.
            Assert.Null(savedSite.Site);
            Assert.Equal("p1", savedSite.Pages.Single().PageId);
            Assert.Equal(validator.Id, savedSite.Pages.Single().Validators.Single().ValidatorId);
        }

        [Fact]
        public void A_cloned_context_leaves_out_the_sites_pages_and_validators_missing_from_the_store()
        {
            var site = StoredSite("shop");
            var page = PageService.Instance.Save(new Page { Id = "p1", Name = "Home", Url = "/" });
            var validator = ValidatorService.Instance.GetItems().First();
            // The "gone" ids point at a site, page and validator that are not stored, so the clone
            // should drop all three.
            ContextService.Instance.Save(new Context { Id = "c1", Name = "Smoke", Sites = new List<SiteContext> {
                new SiteContext { SiteId = "gone", Pages = new List<PageContext>() },
                new SiteContext { SiteId = site.Id, Pages = new List<PageContext> {
                    new PageContext { PageId = page.Id, Validators = new List<ValidatorContext> { new ValidatorContext { ValidatorId = validator.Id }, new ValidatorContext { ValidatorId = "gone" } } },
                    new PageContext { PageId = "gone", Validators = new List<ValidatorContext>() } } } } });
            // Add opens the editor. Its Clone command opens the clone window, which this same
            // handler saves. The editor then reloads, so the test waits again before renaming and
            // saving.
            Show = vm =>
            {
                var clone = vm as ContextCloneViewModel;
                if (clone != null) { clone.Save.Execute(null); return; }
                var editor = (ContextEditViewModel)vm;
                Assert.True(SpinWait.SpinUntil(() => !editor.Processing, 10000));
                editor.Clone.Execute(null);
                Assert.True(SpinWait.SpinUntil(() => !editor.Processing, 10000));
                editor.Name = "Copy";
                editor.Save.Execute(null);
            };
            new ContextListViewModel(ContextService.Instance).Add.Execute(null);

            var copy = ContextService.Instance.GetStoredItems().Single(x => x.Name == "Copy").Sites.Single();
            Assert.Equal(site.Id, copy.SiteId);
            Assert.Equal(validator.Id, copy.Pages.Single().Validators.Single().ValidatorId);
        }

        [Fact]
        public async Task Sitemap_import_adds_the_sites_pages_and_a_site_without_sitemap_gives_the_not_found_message()
        {
            // One listener serves both ports. Only withSitemap returns a sitemap, and every other
            // request gets an empty 404.
            var withSitemap = TestSupport.FreePort();
            var without = TestSupport.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + withSitemap + "/");
            listener.Prefixes.Add("http://127.0.0.1:" + without + "/");
            listener.Start();
            var server = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext request;
                    // GetContext throws once the listener is closed in the finally block, and this
                    // ends the server thread.
                    try { request = listener.GetContext(); } catch (Exception) { return; }
                    var found = request.Request.Url.Port == withSitemap && request.Request.Url.AbsolutePath == "/sitemap.xml";
                    // Two urls give two pages, "/" and "/about", under one site whose domain is
                    // the withSitemap origin.
                    var body = Encoding.UTF8.GetBytes(found ? "<?xml version=\"1.0\"?><urlset xmlns=\"http://www.sitemaps.org/schemas/sitemap/0.9\">"
                        + "<url><loc>http://127.0.0.1:" + withSitemap + "/</loc></url><url><loc>http://127.0.0.1:" + withSitemap + "/about</loc></url></urlset>" : "");
                    request.Response.StatusCode = found ? 200 : 404;
                    request.Response.OutputStream.Write(body, 0, body.Length);
                    request.Response.Close();
                }
            });
            server.Start();
            try
            {
                var missing = new ContextFromSiteMapViewModel { Url = "http://127.0.0.1:" + without };
                await missing.LoadExecute();
                Assert.Equal("Sitemap is not found for this site.", missing.Message);

                Show = vm =>
                {
                    var import = vm as ContextFromSiteMapViewModel;
                    // The first dialog is the context editor. Its Import command opens the sitemap
                    // window, which is handled by the code below.
                    if (import == null) { ((ContextEditViewModel)vm).Import.Execute(null); return; }
                    import.Url = "http://127.0.0.1:" + withSitemap;
                    import.LoadExecute().Wait();
                    import.Save.Execute(null);
                };
                new ContextListViewModel(ContextService.Instance).Add.Execute(null);

                // Stored page urls are absolute, so only their paths are compared, in sorted
                // order.
                Assert.Equal(new[] { "/", "/about" }, PageService.Instance.GetStoredItems().Select(x => new Uri(x.Url).AbsolutePath).OrderBy(x => x));
                Assert.Equal("http://127.0.0.1:" + withSitemap, Assert.Single(SiteService.Instance.GetStoredItems()).Domain);
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void Categories_are_created_tagged_filtered_and_removed()
        {
            StoredSite("tagged");
            StoredSite("plain");
            var list = new SiteListViewModel(SiteService.Instance);
            list.Items.Single(x => x.Model.Name == "tagged").Selected = true;
            Edit<SiteEditViewModel>(e =>
            {
                var create = e.CategorizingViewModel.Categories.OfType<NewCategoryViewModel>().Single();
                create.Name = "Production";
                // The new category is created from within the site editor and applied to the
                // selected site before the save.
                create.Create.Execute(create);
            });
            list.Edit.Execute(null);

            // Selecting a category filters the list down to the sites that carry it.
            list.CategorizingViewModel.Categories.Single(x => x.Name == "Production").IsSelected = true;
            Assert.Equal("tagged", Assert.Single(list.Items).Model.Name);

            var category = list.CategorizingViewModel.Categories.OfType<ConcreteCategoryViewModel>().Single();
            // Removing the category deletes it from the store and lifts the filter, so both sites
            // show again.
            category.Remove.Execute(category);
            Assert.Empty(CategoryService.Instance.GetItems());
            Assert.Equal(2, list.Items.Count);
        }

        [Fact]
        public void Opening_a_stored_session_shows_its_snapshot_in_the_session_explorer()
        {
            var session = new Model.Factories.SessionFactory().CreateSession("Smoke", null);
            // The snapshot directory is created first so the save has somewhere to write.
            Directory.CreateDirectory(SessionSnapshotManager.Instance.Config.Path);
            SessionSnapshotManager.Instance.SaveSnapshot(new RootSessionRunnerNodeViewModel { Session = session });
            var list = new SessionHistoryViewModel(SessionService.Instance);
            SessionExplorerViewModel explorer = null;
            // Only captures the explorer. Nothing is saved.
            Show = vm => explorer = (SessionExplorerViewModel)vm;

            list.Items.Single().Selected = true;
            list.Open.Execute(null);

            Assert.Equal(session.Id, explorer.Root.Session.Id);
        }

        [Fact]
        public void A_schedule_is_created_with_its_contexts_browsers_and_cron()
        {
            ContextService.Instance.Save(new Context { Id = "c1" });
            var list = new ScheduleListViewModel(ScheduleService.Instance);
            // Only "c1" is stored, so Single selects it.
            Edit<ScheduleEditViewModel>(e => { e.Name = "Nightly"; e.CronExpression = "0 0 1 * * ?"; e.Contexts.Items.Single().Selected = true; });

            list.Add.Execute(null);

            var schedule = ScheduleService.Instance.GetItems().Single();
            Assert.Equal(new[] { "c1" }, schedule.Contexts);
            // No browser is set in the editor, so this is the default the schedule gets.
            Assert.Equal("Chrome", schedule.Browsers.Single().Name);
            Assert.Equal("0 0 1 * * ?", schedule.CronExpression);
        }

        [Fact]
        public void Deleting_a_process_removes_the_record_its_runner_checks_at_each_progress_report()
        {
            RunnerProcessService.Instance.Save(new RunnerProcess { Id = "r1", Name = "run", Active = true, Progress = 40 });
            var list = new ProcessListViewModel(RunnerProcessService.Instance);
            Assert.Equal(40, list.Items.Single().Model.Progress);

            list.Items.Single().Selected = true;
            list.Delete.Execute(null);

            // Find returns an empty sequence, not null, for a deleted id.
            Assert.Empty(RunnerProcessService.Instance.Find("r1"));
        }

        [Fact]
        public void Settings_are_saved_through_the_settings_manager()
        {
            // Reloads settings from the fresh data directory so the test starts from their initial
            // values.
            SettingsManager.Instance.Refresh();
            var settings = new SettingsViewModel();
            settings.Settings.Single(x => x.Name == "FirstStart").Value = false;

            settings.Save.Execute(null);
            // Rereads from storage, so the assertion checks the persisted value rather than the
            // in-memory one.
            SettingsManager.Instance.Refresh();

            Assert.Equal(false, SettingsManager.Instance.Get("FirstStart").Value);
        }

        [Fact]
        public void Export_writes_the_stored_sites_without_passwords()
        {
            SiteService.Instance.Save(new Site { Id = "s1", Name = "shop", Password = "secret" });
            var export = new ExportViewModel();

            export.Export.Execute(null);

            // The export writes one file per item type into export.Directory.
            var json = File.ReadAllText(Path.Combine(export.Directory, "Site.json"));
            Assert.Contains("shop", json);
            Assert.DoesNotContain("secret", json);
        }
    }
}
