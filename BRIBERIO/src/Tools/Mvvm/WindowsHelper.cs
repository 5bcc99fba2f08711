using BRIBERIO.Abstract.UI;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Ioc;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Abstractions;
using BRIBERIO.ViewModel.ContextModule;
using BRIBERIO.ViewModel.PageModule;
using BRIBERIO.ViewModel.Schedule;
using BRIBERIO.ViewModel.SessionModule;
using BRIBERIO.ViewModel.SessionRunnerModule;
using BRIBERIO.ViewModel.SettingsModule;
using BRIBERIO.ViewModel.SiteModule;
using BRIBERIO.ViewModel.ValidatorModule;

namespace BRIBERIO.Tools.Mvvm
{
    /// <summary>
    /// Opens editors and dialogs through the window interfaces registered in IocCore. Every window
    /// is modal, so a caller can read Accepted as soon as the call returns.
    /// </summary>
    public static class WindowsHelper
    {
        public static void CreateSiteEditor(string title, SiteListItemViewModel row, SiteListViewModel list)
        {
            var window = IocCore.Instance.Resolve<ISiteEditor>();
            show(window, new SiteEditViewModel(window, row, list) { Title = title });
        }

        public static void CreatePageEditor(string title, PageListItemViewModel row, PageListViewModel list)
        {
            var window = IocCore.Instance.Resolve<IPageEditor>();
            show(window, new PageEditViewModel(window, row, list) { Title = title });
        }

        public static void CreateValidatorEditor(string title, ValidatorListItemViewModel row, ValidatorListViewModel list)
        {
            var window = IocCore.Instance.Resolve<IValidatorEditor>();
            show(window, new ValidatorEditViewModel(window, row, list) { Title = title });
        }

        /// <summary>
        /// The tree of the context's sites, pages and validators starts loading as the window opens.
        /// </summary>
        public static void CreateContextEditor(string title, ContextListItemViewModel row, ContextListViewModel list)
        {
            var window = IocCore.Instance.Resolve<IContextEditor>();
            var vm = new ContextEditViewModel(window, row, list) { Title = title };
            window.DataContext = vm;
            vm.InitializeExecute();
            window.ShowDialog();
        }

        public static void CreateScheduleEditor(string title, ScheduleListItemViewModel row, ScheduleListViewModel list)
        {
            var window = IocCore.Instance.Resolve<IScheduleEditor>();
            show(window, new ScheduleEditViewModel(window, row, list) { Title = title });
        }

        public static void CreateContextCloneWindow(ContextCloneViewModel vm)
        {
            show(IocCore.Instance.Resolve<IContextCloneWindow>(), vm);
        }

        public static void CreateContextImportWindow(ContextFromSiteMapViewModel vm)
        {
            show(IocCore.Instance.Resolve<IContextImportWindow>(), vm);
        }

        public static void CreateSettingsWindow(SettingsViewModel vm)
        {
            show(IocCore.Instance.Resolve<ISettingsWindow>(), vm);
        }

        public static void CreateSiteSelectionWindow(SiteSelectionViewModel vm)
        {
            show(IocCore.Instance.Resolve<ISiteSelectionWindow>(), vm);
        }

        /// <summary>
        /// Shows the session's saved tree in the session explorer; nothing opens when its
        /// snapshot can't be read.
        /// </summary>
        public static void CreateSessionWindow(SessionListItemViewModel row)
        {
            var snapshot = SessionSnapshotManager.Instance.GetSnapshot(row.Model);
            if (snapshot != null)
            {
                var window = IocCore.Instance.Resolve<ISessionWindow>();
                window.DataContext = new SessionExplorerViewModel { Root = snapshot };
                window.ShowDialog();
            }
        }

        private static void show(IWindowAdapter window, AbstractWindowViewModel vm)
        {
            vm.Window = window;
            window.DataContext = vm;
            window.ShowDialog();
        }
    }
}
