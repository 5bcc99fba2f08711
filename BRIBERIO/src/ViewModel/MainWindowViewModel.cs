using System.Windows.Input;
using BRIBERIO.MVVM;
using BRIBERIO.Tools.Mvvm;
using BRIBERIO.ViewModel.SettingsModule;

namespace BRIBERIO.ViewModel
{
    /// <summary>
    /// Main window: its title, the settings window and the export of stored items.
    /// </summary>
    public class MainWindowViewModel : BindableBase
    {
        public MainWindowViewModel()
        {
            Title = Resource.AppTitle;
            Settings = new DelegateCommand(() => WindowsHelper.CreateSettingsWindow(new SettingsViewModel()));
            ExportViewModel = new ExportViewModel();
        }

        public string Title { get; private set; }

        public ICommand Settings { get; set; }

        public ExportViewModel ExportViewModel { get; private set; }
    }
}
