/*
 * Stores browser definitions and lists one built-in Chromium entry ahead of the stored ones. The
 * built-in entry is created per instance in the constructor and returned by GetDefaultItems, so
 * GetItems places it first and SaveItems leaves it out when it compares equal.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Tools.Api.BrowserTypes;
using BRIBERIO.Utils;
using System.Collections.Generic;

namespace BRIBERIO.Services
{
    public class BrowserService : AbstractItemService<Browser>
    {

        #region Default browser models

        /// <summary>
        /// Built-in browser; the same object is returned on each GetDefaultItems call, so SaveItems
        /// can match it when that object is passed back.
        /// </summary>
        public Browser Chromium;

        #endregion

        #region Properties

        public static BrowserService Instance { get; set; }

        #endregion

        #region Constructor

        static BrowserService()
        {
            Instance = new BrowserService();
        }
        #endregion

        public override List<Browser> GetDefaultItems()
        {
            return new List<Browser>() { Chromium };
        }

        protected override string GetDataFile()
        {
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();

            return dataFiles.Get(SystemResource.BrowsersPath);
        }

        protected override string GetLoadingError() {
            return "";
        }

        protected override string GetSavingError()
        {
            return "";
        }

        public BrowserService()
        {
            Chromium = new Browser();
            // Holds the interface's full type name as a string rather than the Type itself.
            Chromium.BrowserReflectionType = typeof(IChromium).FullName;
            Chromium.Description = "Chromium-based browser engine";
            Chromium.Name = "Chrome";

        }

    }
}
