using System;
using System.Collections.Generic;

namespace BRIBERIO.Extensions
{
    public static class CollectionEx
    {
        public static void AddRange<T>(this ICollection<T> target, IEnumerable<T> items)
        {
            foreach (var item in items)
                target.Add(item);
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action) { foreach (var item in items) action(item); }
    }
}
