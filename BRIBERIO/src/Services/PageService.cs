/*
 * Stores pages at the path IGetDataFile resolves for the pages key, with Resource messages for
 * load and save failures and a shared instance from the static constructor.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using System.Collections.Generic;

namespace BRIBERIO.Services
{
    public class PageService : AbstractItemService<Page>
    {

        #region Properties

        /// <summary>
        /// PageService instance
        /// </summary>
        public static PageService Instance { get; set; }

        #endregion

        #region Constructor

        static PageService()
        {
            Instance = new PageService();
        }
        #endregion

        public override List<Page> GetDefaultItems() {
            // A new empty list on each call, so pages have no built-in entries and Except in
            // SaveItems filters out only duplicates.
            return new List<Page>();
        }

        protected override string GetDataFile()
        {
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();

            return dataFiles.Get(SystemResource.PagesPath);
        }

        protected override string GetLoadingError() {
            return Resource.Message_Pages_getting_error;
        }

        protected override string GetSavingError() {
            return Resource.Message_Pages_saving_error;
        }
    }
}
