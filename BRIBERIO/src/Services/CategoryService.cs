/*
 * Stores categories at the path IGetDataFile gives for the categories key, with loading and saving
 * error texts taken from Resource. The static constructor creates the shared instance.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using System.Collections.Generic;

namespace BRIBERIO.Services
{
    public class CategoryService : AbstractItemService<Category>
    {

        #region Properties

        /// <summary>
        /// CategoryService instance
        /// </summary>
        public static CategoryService Instance { get; set; }

        #endregion

        #region Constructor

        static CategoryService()
        {
            Instance = new CategoryService();
        }

        #endregion

        public override List<Category> GetDefaultItems()
        {
            // Defers to the base, so categories have no built-in entries and GetItems returns only
            // stored ones.
            return base.GetDefaultItems();
        }

        protected override string GetDataFile()
        {
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();

            return dataFiles.Get(SystemResource.CategoriesPath);            
        }

        protected override string GetLoadingError()
        {
            // Passed to AsServiceError when GetStoredItems fails.
            return Resource.Message_Categories_getting_error;
        }

        protected override string GetSavingError()
        {
            return Resource.Message_Categories_saving_error;
        }

    }
}
