using System;

namespace BRIBERIO.Utils.Extensions
{
    public static class StringEx
    {
        /// <summary>
        /// A null string contains nothing.
        /// </summary>
        public static bool ContainsIgnoreCase(this string s, string text)
        {
            return s != null && text != null && s.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Drops scheme and host, so the same path on another host still matches.
        /// </summary>
        public static string ClearDomain(this string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.PathAndQuery : url;
        }

        /// <summary>
        /// The placeholder a script uses for a directive key.
        /// </summary>
        public static string AsVariable(this string directiveKey)
        {
            return "%" + directiveKey + "%";
        }
    }

    public static class DateTimeEx
    {
        public static string ToFormattedString(this DateTime d)
        {
            return d.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Milliseconds of the day.
        /// </summary>
        public static int ToMutationTimeStamp(this DateTime d)
        {
            return (int)d.TimeOfDay.TotalMilliseconds;
        }
    }
}
