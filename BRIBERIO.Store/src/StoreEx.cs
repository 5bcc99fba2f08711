using BRIBERIO.Abstract;

namespace BRIBERIO.Store
{
    /// <summary>
    /// Single-item forms of IStore.Store and IStore.Delete.
    /// </summary>
    public static class StoreEx
    {
        public static void Store<T>(this IStore store, T item) where T : ModelBase, new()
        {
            store.Store(new[] { item });
        }

        public static void Delete<T>(this IStore store, T item) where T : ModelBase, new()
        {
            store.Delete(new[] { item });
        }
    }
}
