/*
 * Stores run sessions and, on every read, keeps only the sessions whose snapshot file still
 * exists, newest first. When a session is dropped for a missing snapshot, the remaining list is
 * written back through SaveItems, which also raises OnInvalidated.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BRIBERIO.Services
{
    public class SessionService : AbstractItemService<Session>
    {

        #region Properties

        /// <summary>
        /// SessionService instance
        /// </summary>
        public static SessionService Instance { get; set; }

        #endregion

        #region Constructor

        static SessionService()
        {
            Instance = new SessionService();
        }
        #endregion

        public override List<Session> GetStoredItems()
        {
            List<Session> items = new List<Session>();
            //take from storage
            List<Session> inStorage = base.GetStoredItems();
            bool needResave = false;
            foreach(var curSession in inStorage)
            {
                // The snapshot path comes from SessionSnapshotManager; with three stored sessions
                // and one snapshot missing, two are kept and needResave is set.
                if(File.Exists(SessionSnapshotManager.Instance.GetSnapshotPath(curSession)))
                {
                    items.Add(curSession);
                }
                else
                {
                    needResave = true;
                }
            }
            if(needResave)
            {
                // SaveItems consults only GetDefaultItems and not this method, so this call does
                // not recurse.
                this.SaveItems(items);
            }
            // StartedOn descending puts the most recent session first.
            return items.OrderByDescending(x => x.StartedOn).ToList();
        }

        protected override string GetDataFile()
        {
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();

            return dataFiles.Get(SystemResource.SessionsPath);
        }

        protected override string GetLoadingError() {
            return Resource.Message_Sessions_getting_error;
        }

        protected override string GetSavingError() {
            return Resource.Message_Session_saving_error;
        }
    }
}
