/*
 * Stores runner processes at the path IGetDataFile resolves for the runner processes key. It has
 * no defaults or hooks, so items are stored and read back unchanged. The static constructor
 * creates the shared instance used by callers.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;

namespace BRIBERIO.Services
{
    /// <summary>
    /// Class provides methods to deal with RunnerProcessModel entity
    /// </summary>
    public class RunnerProcessService : AbstractItemService<RunnerProcess>
    {
        #region Properties
        
        /// <summary>
        /// RunnerProcessService instance
        /// </summary>
        public static RunnerProcessService Instance { get; set; }

        #endregion

        #region Constructor

        static RunnerProcessService()
        {
            Instance = new RunnerProcessService();
        }

        #endregion

        protected override string GetDataFile()
        {
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();

            // Looked up again on each store access the base class makes.
            return dataFiles.Get(SystemResource.RunnerProcessesPath);
        }

        protected override string GetLoadingError() {
            return Resource.Message_Processes_getting_error;
        }

        protected override string GetSavingError() {
            return Resource.Message_Processes_saving_error;
        }        
    }
}
