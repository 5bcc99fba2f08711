/*
 * Stores directives at the path IGetDataFile resolves for the directives key and exposes a shared
 * instance built by the static constructor. It adds no defaults or hooks, so reads return only
 * stored items and writes store items unchanged.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;

namespace BRIBERIO.Services
{
    /// <summary>
    /// Class provides methods to deal with Directive entity
    /// </summary>
    public class DirectiveService : AbstractItemService<Directive>
    {
        #region Properties

        /// <summary>
        /// DirectiveService instance
        /// </summary>
        public static DirectiveService Instance { get; set; }

        #endregion

        #region Constructor

        static DirectiveService()
        {
            Instance = new DirectiveService();
        }

        #endregion

        protected override string GetDataFile()
        {
            // Resolved on each call, because the base asks for the data file before every store
            // access.
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();
                       
            return dataFiles.Get(SystemResource.DirectivesPath);           
        }

        protected override string GetSavingError() {
            return Resource.Message_Directives_saving_error;
        }

        protected override string GetLoadingError() {
            return Resource.Message_Directives_saving_error;
        }
    }
}
