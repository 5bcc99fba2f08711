using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRIBERIO.Abstract;
using BRIBERIO.IOC;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Production;
using BRIBERIO.Services;
using BRIBERIO.Utils;
using BRIBERIO.Utils.Security;
using Xunit;

namespace BRIBERIO.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// A fresh data folder with the shared registrations, as a host starts.
        /// </summary>
        private static IStore NewDataDirectory()
        {
            // Each call points the shared settings at a new empty folder, so records saved by
            // earlier tests never reach Single(). The trailing separator matters because file
            // paths are built by plain concatenation.
            FilesSettings.DataDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(FilesSettings.DataDirectory);
            IocCore.Instance.Register(new NativeIocActivator());
            return IocCore.Instance.Resolve<IStore>(FilesSettings.DataDirectory + "data.db");
        }

        [Fact]
        public void SiteService_stores_passwords_encrypted_loads_them_decrypted_and_blanks_them_in_export()
        {
            var store = NewDataDirectory();
            SiteService.Instance.Save(new Site { Id = "s1", Name = "Shop", Etag = "1", Password = "secret" });

            // Reading through the store skips the service, so this is the text as written to
            // storage.
            var stored = store.Load<Site>().Single().Password;
            Assert.NotEqual("secret", stored);
            Assert.Equal("secret", new Encryption().Decrypt(stored));
            Assert.Equal("secret", SiteService.Instance.GetStoredItems().Single().Password);
            Assert.Equal("", SiteService.Instance.GetStoredItemsToExport().Single().Password);
        }

        [Fact]
        public void SiteService_saving_the_same_site_again_keeps_its_password()
        {
            NewDataDirectory();
            var site = new Site { Id = "s1", Name = "Shop", Etag = "1", Password = "secret" };
            SiteService.Instance.Save(site);
            // The same instance is saved again with a new Etag, and loading must still give the
            // plain text.
            site.Etag = "2";
            SiteService.Instance.Save(site);

            Assert.Equal("secret", SiteService.Instance.GetStoredItems().Single().Password);
        }

        [Fact]
        public void SessionService_drops_sessions_whose_snapshot_file_is_missing()
        {
            var store = NewDataDirectory();
            var kept = new Session { Id = "kept", Name = "kept", Etag = "1", StartedOn = "2" };
            var lost = new Session { Id = "lost", Name = "lost", Etag = "1", StartedOn = "1" };
            SessionService.Instance.SaveItems(new List<Session> { kept, lost });
            // Only "kept" gets a snapshot file. The store check below shows that the other session
            // is removed from storage, not just hidden.
            var snapshot = SessionSnapshotManager.Instance.GetSnapshotPath(kept);
            Directory.CreateDirectory(Path.GetDirectoryName(snapshot));
            File.WriteAllText(snapshot, "{}");

            Assert.Equal(new[] { "kept" }, SessionService.Instance.GetStoredItems().Select(x => x.Id));
            Assert.Equal(new[] { "kept" }, store.Load<Session>().Select(x => x.Id));
            File.Delete(snapshot);
        }

        [Fact]
        public void ValidatorService_lists_native_validators_first_and_never_stores_them()
        {
            var store = NewDataDirectory();
            var own = new Validator { Id = "own", Name = "own", Etag = "1", Method = "xpath equals", Query = "//h1" };
            var items = ValidatorService.Instance.GetItems();
            items.Add(own);
            // GetItems includes the native validators, so saving the whole list back must write
            // only "own".
            ValidatorService.Instance.SaveItems(items);

            var natives = NativeValidatorConfig.GetNativeValidators().Select(x => x.Id).ToList();
            Assert.Equal(natives.Concat(new[] { "own" }), ValidatorService.Instance.GetItems().Select(x => x.Id));
            Assert.Equal(new[] { "own" }, store.Load<Validator>().Select(x => x.Id));
        }
    }
}
