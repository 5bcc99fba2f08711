using Newtonsoft.Json;

namespace BRIBERIO.Utils
{
    /// <summary>
    /// JSON with type names, so that a tree of derived view models reads back with its node types.
    /// Reference loops are skipped, as in Quartz object graphs.
    /// </summary>
    public static class JsonEx
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Formatting = Formatting.Indented
        };

        public static string ToJson<T>(this T obj)
        {
            return JsonConvert.SerializeObject(obj, typeof(T), Settings);
        }

        public static T FromJson<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
