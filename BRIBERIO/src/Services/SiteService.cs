/*
 * Stores sites with their passwords encrypted. HandleItemBeforeSave encrypts a deep copy and
 * HandleItemAfterRestore decrypts loaded items, so callers work with plain passwords. Export
 * blanks the password field. The Encryption service is resolved once in the static constructor and
 * shared by every instance.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Extensions;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Utils.Security;
using System.Collections.Generic;

namespace BRIBERIO.Services
{
    /// <summary>
    /// Class provides methods to deal with Site entity
    /// </summary>
    public class SiteService : AbstractItemService<Site>
    {
        /// <summary>
        /// SiteService instance
        /// </summary>
        public static SiteService Instance { get; set; }

        private static Encryption _encryption;
        
        static SiteService()
        {
            Instance = new SiteService();
            // Set after Instance is built, which works because encryption is used only by the
            // hooks and not by the constructor.
            _encryption = IocCore.Instance.Resolve<Encryption>();
        }

        protected override Site HandleItemAfterRestore(Site model) {
            model = base.HandleItemAfterRestore(model);
            // Decrypts in place on the loaded object.
            model.Password = _encryption.Decrypt(model.Password);
            return model;
        }

        /// <summary>
        /// A copy is encrypted, so the caller's object keeps its plain password and can be saved
        /// again.
        /// </summary>
        protected override Site HandleItemBeforeSave(Site model) {
            model = base.HandleItemBeforeSave(model).DeepClone();
            model.Password = _encryption.Encrypt(model.Password);
            return model;
        }

        protected override string GetDataFile() {
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();
            return dataFiles.Get(SystemResource.SitesPath);
        }

        public override List<Site> GetStoredItemsToExport() {
            var items =  base.GetStoredItemsToExport();
            foreach(var item in items) {
                // Passwords are blanked on the returned items so that exported data carries none.
                item.Password = "";
            }
            return items;
        }

        protected override string GetLoadingError() {
            return Resource.Message_Sites_getting_error;
        }

        protected override string GetSavingError() {
            return Resource.Message_Sites_saving_error;
        }
    }
}
