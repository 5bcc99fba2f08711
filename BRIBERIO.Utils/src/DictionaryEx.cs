using System.Collections.Generic;

namespace BRIBERIO.Utils
{
    public static class DictionaryEx
    {
        public static void AddOrReplace<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}
