/*
 * Provides shared list, lookup, save and delete operations for one model type over an IStore
 * resolved from the IoC container by the data file path that each subclass supplies. Reads combine
 * in-code default items with stored ones, and each stored item passes through
 * HandleItemAfterRestore. Writes pass items through HandleItemBeforeSave and leave defaults out.
 * Every write that reaches its end raises OnInvalidated so listeners can reload. The store is
 * resolved anew on each call, so GetDataFile is consulted every time.
 */
using Newtonsoft.Json;
using BRIBERIO.Ioc;
using BRIBERIO.Store;
using BRIBERIO.Utils;
using BRIBERIO.Abstract;
using System.Collections.Generic;
using System.Linq;
using System;
using BRIBERIO.Extensions;

namespace BRIBERIO.Services
{
    public abstract class AbstractItemService<T> where T : ModelBase, new()
    {

        #region Abstract-specific methods

        protected abstract string GetDataFile();

        protected abstract string GetLoadingError();

        protected abstract string GetSavingError();

        /// <summary>
        /// Hook applied to each item just before it goes to the store; an override may return a
        /// different object, and that object is what gets stored.
        /// </summary>
        protected virtual T HandleItemBeforeSave(T model) {
            return model;
        }

        protected virtual T HandleItemAfterRestore(T model) {
            return model;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by Invalidate after each write; being a settable property, assigning it replaces
        /// any earlier handler rather than adding one.
        /// </summary>
        public EventHandler OnInvalidated { get; set; }

        #endregion

        #region Constructor

        protected AbstractItemService()
        {
        }

        #endregion

        public virtual List<T> GetDefaultItems() {
            return new List<T>();
        }

        public List<T> GetItems()
        {
            // Defaults come first, then stored items; an item present in both appears twice.
            List<T> items = GetDefaultItems();
            items.AddRange(GetStoredItems());
            return items;
        }

        public virtual List<T> Find(params string[] ids){
            var all = GetItems();
            // Matches on Id; an empty ids array yields an empty list, and repeated ids do not
            // repeat results.
            return all.Where(x => ids.Any(y => x.Id == y)).ToList();
        }

        public virtual T Save(T item) {

            var dataFile = GetDataFile();
            IStore store = IocCore.Instance.Resolve<IStore>(dataFile);
            var itemBeforeSave = HandleItemBeforeSave(item);
            // Returns the argument, not the object handed to the store, so an override that
            // transforms a copy leaves the caller's item untouched; unlike SaveItems, store errors
            // are not caught here.
            store.Store(itemBeforeSave);            
            Invalidate();                       
            return item;
        }

        public virtual T Delete(T item)
        {

            var dataFile = GetDataFile();
            IStore store = IocCore.Instance.Resolve<IStore>(dataFile);
            // Items go to the store as given, without HandleItemBeforeSave.
            store.Delete(item);
            Invalidate();
            return item;
        }

        public virtual T[] Delete(params T[] items)
        {

            var dataFile = GetDataFile();
            IStore store = IocCore.Instance.Resolve<IStore>(dataFile);
            store.Delete(items);
            Invalidate();
            return items;
        }

        public virtual List<T> GetStoredItems()
        {            

            var result = new List<T>();

            try
            {
                var dataFile = GetDataFile();
                IStore store = IocCore.Instance.Resolve<IStore>(dataFile);
                var items = store.Load<T>();
                result.AddRange(items.Select(HandleItemAfterRestore));
            }
            catch (Exception e)
            {
                // Load or restore failures go to AsServiceError; if that returns, the list built
                // so far is returned, so a failed Load yields an empty list.
                e.AsServiceError(this.GetType(), GetLoadingError());
            }            

            return result;

        }

        public virtual List<T> GetStoredItemsToExport()
        {
            return GetStoredItems();
        }

        public bool SaveItems(List<T> items)
        {            

            try
            {
                var dataFile = GetDataFile();
                IStore store = IocCore.Instance.Resolve<IStore>(dataFile);
                // Except drops items equal to a default and also removes duplicates, so a list
                // holding the same item twice stores it once; equality is that of T.
                IEnumerable<T> nonDefaultItems = items.Except(GetDefaultItems());
                IEnumerable<T> itemsToStore = nonDefaultItems.Select(HandleItemBeforeSave);
                    
                store.Sync(itemsToStore);
                Invalidate();
                return true;

            }
            catch (Exception e)
            {
                e.AsServiceError(this.GetType(), GetSavingError());
                return false;
            }
        }

        public void Invalidate() {
            // No-op when no handler is attached.
            if (OnInvalidated != null) {
                OnInvalidated(this, new EventArgs());
            }
        }
    }
}
