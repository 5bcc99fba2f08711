/*
 * Keeps models in a LiteDB database whose file path comes from the IoC-registered database
 * definition, with one collection per model type named after the type. Each LiteDbStore operation
 * takes a process-wide lock, opens the database through Lite.Db, works inside a transaction and
 * commits before disposing it. Records carry a user id: Sync stamps the current user on incoming
 * items and prunes that user's records, and Load returns records that belong to the current user
 * or to no user.
 */
using LiteDB;
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Utils.Nlog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BRIBERIO.Store
{

    public static class Lite
    {
        public static String Path { get; set; }

        /// <summary>
        /// A validator's Behavior is a Type, stored by its assembly-qualified name.
        /// </summary>
        static Lite()
        {
            BsonMapper.Global.RegisterType<Type>(t => t.AssemblyQualifiedName, b => Type.GetType(b.AsString));
        }

        /// <summary>
        /// Resolves the path again on every call and records it in Path, so each call returns a new
        /// database instance that the caller must dispose.
        /// </summary>
        public static LiteDatabase Db()
        {
            Path = IocCore.Instance.Resolve<IDatabaseDefinition>().Get();
            return new LiteDatabase(Path);
        }
    }

    public class LiteDbStore : IStore
    {
        private readonly string _path;
        // Every operation holds it while its database is open: two opens of one file at the same
        // time in one process fail with a sharing violation.
        static readonly object _lock = new object();

        public LiteDbStore(string path)
        {
            _path = path;
        }

        public void Sync<T>(IEnumerable<T> items) where T : ModelBase, new()
        {
            var userId = IocCore.Instance.Resolve<IUserData>().UserId;
            lock (_lock)
            using (var liteDatabase = Lite.Db())
            {
                var liteCollection = liteDatabase.GetCollection<T>(typeof(T).Name);
                liteDatabase.BeginTrans();
                foreach (var model in items)
                {
                    // Every item is stamped with the current user before the comparison, so synced
                    // records become owned by that user.
                    model.UserId = userId;
                    // A record is inserted when its Id is new and rewritten only when its Etag
                    // differs; equal Etags leave the stored copy untouched.
                    var exist = liteCollection.FindById(model.Id);
                    if (null == exist)
                    {
                        liteCollection.Insert(model);
                    }
                    else if (exist.Etag != model.Etag)
                    {
                        liteCollection.Update(model);
                    }
                }
                liteCollection.EnsureIndex(x => x.Id, false);
                liteCollection.EnsureIndex(x => x.UserId, false);
                // After the upserts, records of this user or of no user whose Id is not among
                // items are deleted. For example, with items A and B and stored A, C (this user)
                // and D (another user), only C is removed. items is enumerated again here, so it
                // must yield the same sequence each time.
                var fromDb = liteCollection.Find(x => x.UserId == null || x.UserId == userId).ToList();
                foreach (var exist in fromDb)
                {
                    if (!items.Any(x => x.Id == exist.Id))
                    {
                        liteCollection.DeleteMany(x => x.Id == exist.Id);
                    }
                }
                // The inserts, updates and deletes are committed together.
                liteDatabase.Commit();
            }
        }

        /// <summary>
        /// Upserts like Sync but keeps each item's own UserId and deletes nothing.
        /// </summary>
        public void Store<T>(IEnumerable<T> items) where T : ModelBase, new()
        {
            lock (_lock)
            using (var liteDatabase = Lite.Db())
            {
                var liteCollection = liteDatabase.GetCollection<T>(typeof(T).Name);
                liteDatabase.BeginTrans();
                foreach (var model in items)
                {
                    var exist = liteCollection.FindById(model.Id);
                    if (null == exist)
                    {
                        liteCollection.Insert(model);
                    }
                    else if (exist.Etag != model.Etag)
                    {
                        liteCollection.Update(model);
                    }
                }
                liteDatabase.Commit();
            }
        }

        public List<T> Load<T>() where T : ModelBase, new()
        {
            lock (_lock)
            using (var liteDatabase = Lite.Db())
            {
                var userId = IocCore.Instance.Resolve<IUserData>().UserId;
                var items = new List<T>();
                var liteCollection = liteDatabase.GetCollection<T>(typeof(T).Name);
                try
                {
                    liteCollection.EnsureIndex(x => x.UserId, false);
                    // With no current user, every record of the type is returned; otherwise the
                    // filter runs in memory over all records, keeping those with no user or the
                    // current one.
                    if (userId != null)
                    {
                        try
                        {
                            var allForUser = liteCollection.FindAll().Where(x => x.UserId == null || x.UserId == userId);
                            items.AddRange(allForUser);
                        }
                        catch (Exception ex)
                        {
                            // The error is logged and passed on, as a load without a user id does.
                            LogsManager.E<LiteDbStore>("find error", ex);
                            throw;
                        }
                    }
                    else
                    {
                        items.AddRange(liteCollection.FindAll());
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                return items;
            }
        }

        public List<T> Load<T>(IEnumerable<string> ids) where T : ModelBase, new()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Removes each item by its Id in one transaction; no other field of the items is
        /// consulted.
        /// </summary>
        public void Delete<T>(T[] items) where T : ModelBase, new()
        {
            lock (_lock)
            using (var liteDatabase = Lite.Db())
            {
                var liteCollection = liteDatabase.GetCollection<T>(typeof(T).Name);
                liteDatabase.BeginTrans();
                foreach (var model in items)
                {
                    liteCollection.Delete(model.Id);
                }
                liteDatabase.Commit();
            }
        }
    }
}
