/*
 * Stores schedules at the path IGetDataFile resolves for the schedules key and reports failures
 * with Resource messages; the static constructor creates the shared instance.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;

namespace BRIBERIO.Services
{
    public class ScheduleService : AbstractItemService<Schedule>
    {

        #region Properties

        public static ScheduleService Instance { get; set; }

        #endregion

        #region Constructor

        static ScheduleService()
        {
            Instance = new ScheduleService();
        }

        #endregion

        protected override string GetDataFile()
        {           
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();

            // The base calls this before every load, save, delete or sync.
            return dataFiles.Get(SystemResource.SchedulesPath);     
        }

        protected override string GetLoadingError() {
            return Resource.Message_Schedules_getting_error;
        }

        protected override string GetSavingError() {
            return Resource.Message_Schedules_saving_error;
        }
    }
}
