/*
 * Deep-copies an object by serializing it to JSON and reading it back as T.
 */
using BRIBERIO.Utils;

namespace BRIBERIO.Extensions
{
    public static class CloneEx
    {
        public static T DeepClone<T>(this T obj)
        {
            string json = JsonEx.ToJson<T>(obj);
            return JsonEx.FromJson<T>(json);
        }
    }
}
