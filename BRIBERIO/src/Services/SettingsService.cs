/*
 * Stores settings in a fixed file named settings.db under FilesSettings.DataDirectory instead of a
 * path from IGetDataFile, and exposes a shared instance built by the static constructor. It has no
 * defaults, so SettingsManager sees an empty list until something is saved.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Utils;

namespace BRIBERIO.Services
{
    public class SettingsService : AbstractItemService<Settings>
    {

        #region Properties

        /// <summary>
        /// SettingService instance
        /// </summary>
        public static SettingsService Instance { get; set; }

        #endregion

        #region Constructor

        static SettingsService()
        {
            Instance = new SettingsService();
        }

        #endregion

        protected override string GetDataFile()
        {
            // hardcoded, since this is not a MODEL DTO object            
            return FilesSettings.DataDirectory  + "settings.db";           
        }

        protected override string GetLoadingError() {
            return Resource.Message_Settings_getting_error;
        }

        protected override string GetSavingError() {
            return Resource.Message_Settings_saving_error;
        }
    }
}
