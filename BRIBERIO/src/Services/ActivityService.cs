/*
 * Holds activity entries in the store whose path IGetDataFile resolves for the activities key;
 * there are no default items. A single shared instance is created by the static constructor.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;

namespace BRIBERIO.Services
{
    public class ActivityService : AbstractItemService<Activity>
    {

        #region Properties

        public static ActivityService Instance { get; set; }

        #endregion

        #region Constructor

        static ActivityService()
        {
            Instance = new ActivityService();
        }

        #endregion

        protected override string GetDataFile()
        {           
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();
            
            // Called by the base class before each store access.
            return dataFiles.Get(SystemResource.ActivitiesPath);
        }

        protected override string GetLoadingError() {
            return "Activities loading error";
        }

        protected override string GetSavingError()
        {
            return "Activities saving error";
        }

    }
}
