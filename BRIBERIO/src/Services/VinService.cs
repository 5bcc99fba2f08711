/*
 * Stores VINs at the path IGetDataFile resolves for the VINs key. It has no defaults, so an empty
 * store leaves VinManager to generate one. The static constructor creates the shared instance.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;

namespace BRIBERIO.Services
{
    /// <summary>
    /// Class provides methods to deal with Vin entity
    /// </summary>
    public class VinService : AbstractItemService<Vin>
    {
        #region Properties

        /// <summary>
        /// VinService instance
        /// </summary>
        public static VinService Instance { get; set; }

        #endregion

        #region Constructor

        static VinService()
        {
            Instance = new VinService();
        }

        #endregion

        protected override string GetDataFile()
        {
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();
            
            // Asked for on every store access the base class makes.
            return dataFiles.Get(SystemResource.VinsPath);                  
        }

        protected override string GetLoadingError() {
            return Resource.Message_Vins_getting_error;
        }

        protected override string GetSavingError() {
            return Resource.Message_Vins_saving_error;
        }

    }
}
