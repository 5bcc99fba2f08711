using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;

namespace BRIBERIO.Services
{
    /// <summary>
    /// Class provides methods to deal with Context entity
    /// </summary>
    /// <remarks>
    /// This class' methods uses for read, create, modify and delete operations with Context items 
    /// </remarks> 
    public class ContextService : AbstractItemService<Context>
    {
        #region Properties

        /// <summary>
        /// ContextService instance
        /// </summary>
        public static ContextService Instance { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The single shared instance is created once, when the type is first used.
        /// </summary>
        static ContextService()
        {
            Instance = new ContextService();
        }

        #endregion

        /// <summary>
        /// Contexts live in the data file that IGetDataFile gives for the contexts path; there are
        /// no built-in contexts.
        /// </summary>
        protected override string GetDataFile()
        {
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();
            return dataFiles.Get(SystemResource.ContextsPath);         
        }

        protected override string GetLoadingError() {
            return Resource.Message_Contexts_getting_error;
        }

        protected override string GetSavingError() {
            return Resource.Message_Contexts_saving_error;
        }
    }
}
