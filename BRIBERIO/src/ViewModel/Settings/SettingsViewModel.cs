using System.Collections.ObjectModel;
using System.Linq;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Abstractions;

namespace BRIBERIO.ViewModel.SettingsModule
{
    /// <summary>
    /// Settings window over SettingsManager: Save stores the edited values, Cancel reloads the
    /// stored ones.
    /// </summary>
    public class SettingsViewModel : AbstractWindowViewModel
    {
        public SettingsViewModel()
        {
            Title = "Settings";
            // Each stored setting shows the manager's value when it has one, and the service's
            // item otherwise.
            Settings = new ObservableCollection<BRIBERIO.Model.Settings>(SettingsService.Instance.GetItems().Select(x => SettingsManager.Instance.Get(x.Name) ?? x));
            Save = new DelegateCommand(SaveExecute);
            Cancel = new DelegateCommand(CancelExecute);
        }

        public ObservableCollection<BRIBERIO.Model.Settings> Settings { get; private set; }

        private void SaveExecute()
        {
            foreach (var setting in Settings)
            {
                // Every setting is put first, then written with one SaveSettings call.
                SettingsManager.Instance.Put(setting);
            }
            SettingsManager.Instance.SaveSettings();
            // Without a window the values are still saved.
            if (Window != null)
                Window.Close();
        }

        private void CancelExecute()
        {
            SettingsManager.Instance.Refresh();
            if (Window != null)
                Window.Close();
        }
    }
}
