/*
 * Keeps all settings in memory as a dictionary keyed by setting name, loaded from SettingsService
 * on construction and by Refresh. Callers read with Get, change or add with Put, and write
 * everything back with SaveSettings; Put alone does not persist anything.
 */
using BRIBERIO.Model;
using BRIBERIO.Model.Factories;
using BRIBERIO.MVVM;
using BRIBERIO.Utils;
using System.Collections.Generic;
using System.Linq;

namespace BRIBERIO.Services
{
    public class SettingsManager : BindableBase
    {
        #region Properties

        public static SettingsManager Instance { get; set; }

        private Dictionary<string, Settings> _settings;
        protected Dictionary<string, Settings> Settings
        {
            get { return _settings; }
            set
            {
                SetProperty(ref _settings, value, "Settings");
            }
        }

        #endregion

        #region Constructor

        static SettingsManager()
        {
            Instance = new SettingsManager();
        }

        #endregion

        public void Put(Settings settings) {
            Settings.AddOrReplace(settings.Name, settings);
        }

        public Settings Get(string name) {
            // Unknown names give null rather than throwing.
            if (Settings.ContainsKey(name)) {
                return Settings[name];
            }

            return null;
        }

        private SettingsManager()
        {            
            Refresh();
        }

        public void Refresh() {            
            Settings savedSettings = null;
            List<Settings> settingList = SettingsService.Instance.GetItems().ToList();
            if (!settingList.Any())
            {
                // An empty list means nothing is stored yet, so a FirstStart setting set to true
                // is created and saved before the dictionary is filled.
                savedSettings = SettingFactory.CreateSetting("FirstStart", true, null);
                settingList.Add(savedSettings);
                SettingsService.Instance.SaveItems(settingList);                
            }
            
            // A new dictionary replaces the old one, so entries that were Put but not saved are
            // lost on Refresh.
            Settings = new Dictionary<string, Settings>();
            foreach (var curSetting in settingList)
            {
                this.Put(curSetting);
            }

        }

        public void SaveSettings()
        {
            foreach(var curSetting in Settings.Values)
            {
                // Every setting gets a fresh 32-hex-digit Etag on each save, whether or not it
                // changed.
                curSetting.Etag = System.Guid.NewGuid().ToString("N");
            }
            SettingsService.Instance.SaveItems(Settings.Values.ToList());
        }


    }
}
