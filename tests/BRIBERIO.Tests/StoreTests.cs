using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Store;
using BRIBERIO.Utils;
using Xunit;

namespace BRIBERIO.Tests
{
    public class StoreTests
    {
        private class TestUser : IUserData
        {
            public bool IsAuthorized { get; set; }
            public string Domain { get; set; }
            public string UserId { get; set; }
            public string Login { get; set; }
            public string ProtectedPassword { get; set; }
        }

        private class TempDatabase : IDatabaseDefinition
        {
            public string Get() => FilesSettings.DataDirectory + "store-test.db";
        }

        /// <summary>
        /// Static and shared by all tests. NewStore resets UserId because one test sets it to null.
        /// </summary>
        private static readonly TestUser User = new TestUser { UserId = "u1" };

        private static LiteDbStore NewStore()
        {
            FilesSettings.DataDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(FilesSettings.DataDirectory);
            // Registered before the store is built, so the store sees this test's database and
            // user.
            IocCore.Instance.RegisterInstance<IDatabaseDefinition>(new TempDatabase());
            IocCore.Instance.RegisterInstance<IUserData>(User);
            User.UserId = "u1";
            return new LiteDbStore(FilesSettings.DataDirectory + "store-test.db");
        }

        /// <summary>
        /// A null user marks a shared record.
        /// </summary>
        private static Site Site(string id, string etag = "1", string user = null) => new Site { Id = id, Name = id, Etag = etag, UserId = user };

        [Fact]
        public void Sync_inserts_updates_on_changed_etag_and_deletes_what_is_missing_for_this_user_and_shared()
        {
            var store = NewStore();
            store.Store(new[] { Site("shared"), Site("mine", user: "u1"), Site("other", user: "u2") });

            var changed = Site("mine", "2");
            changed.Name = "renamed";
            var sameEtag = Site("new");
            // As u1: "mine" has a new Etag and is updated, and "new" is inserted under u1.
            // "shared" is not in the set and is deleted. "other" belongs to u2 and is left alone.
            store.Sync(new[] { changed, sameEtag });
            sameEtag.Name = "not written";
            // "new" already has this Etag, so its new name is not written.
            store.Sync(new[] { changed, sameEtag });

            // With no user, Load returns every user's records.
            User.UserId = null;
            var all = store.Load<Site>().OrderBy(x => x.Id).ToList();
            Assert.Equal(new[] { "mine", "new", "other" }, all.Select(x => x.Id));
            Assert.Equal("renamed", all[0].Name);
            Assert.Equal("new", all[1].Name);
            Assert.Equal("u1", all[1].UserId);
        }

        [Fact]
        public void Load_returns_the_users_records_and_shared_ones_and_Delete_removes_by_id()
        {
            var store = NewStore();
            store.Store(new[] { Site("shared"), Site("mine", user: "u1"), Site("other", user: "u2") });

            Assert.Equal(new[] { "mine", "shared" }, store.Load<Site>().Select(x => x.Id).OrderBy(x => x));

            // Deletion goes by id only. This Site's user and Etag differ from the stored one.
            store.Delete(new[] { Site("mine") });
            Assert.Equal(new[] { "shared" }, store.Load<Site>().Select(x => x.Id));
        }

        [Fact]
        public void JsonFileStore_round_trip()
        {
            // The folder doesn't exist yet: Load gives an empty list, and Sync writes the file. A
            // second instance reads it back from disk.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "export.json");
            var store = new JsonFileStore(path);
            Assert.Empty(store.Load<Site>());

            store.Sync(new[] { new Site { Id = "a", Name = "A", Domain = "http://a.test" } });

            var loaded = new JsonFileStore(path).Load<Site>().Single();
            Assert.Equal("A", loaded.Name);
            Assert.Equal("http://a.test", loaded.Domain);
        }

        [Fact]
        public void Merge_renames_clashing_names_and_skips_known_ids()
        {
            var destination = new List<Site> { Site("1"), Site("2") };
            destination[0].Name = "Name";
            destination[1].Name = "Name(1)";
            var incoming = new List<Site> { Site("1"), Site("3"), Site("4") };
            incoming[1].Name = "Name";
            incoming[2].Name = "Other";

            // Id "1" is already present and is skipped. "3" is named "Name", which clashes with
            // both "Name" and "Name(1)", so it becomes "Name(2)". "4" keeps "Other". Two items are
            // added.
            var added = destination.Merge(incoming);

            Assert.Equal(2, added);
            Assert.Equal(new[] { "Name", "Name(1)", "Name(2)", "Other" }, destination.Select(x => x.Name));
        }
    }
}
