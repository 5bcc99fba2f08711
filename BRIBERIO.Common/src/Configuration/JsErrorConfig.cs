/*
 * Flags a message as a likely script error when it contains any phrase in KeyWords, with case
 * ignored in the match.
 */
namespace BRIBERIO.Common.Configuration
{
    using System.Linq;

    public class JsErrorConfig
    {
        public static string[] KeyWords =
        {
            "Uncaught Error",
            "is not a function",
            "Function Expected",
            "ReferenceError",
            "TypeError",
            "Unexpected token",
            "Expected )",
            "missing )",
            "SyntaxError",
            "Unable to set property",
            "RangeError",
            "Stack overflow",
            "URIError"
        };

        public static bool IsPotentialError(string message)
        {
            // IndexOf returns -1 when a phrase is absent, so "typeerror: x" matches "TypeError";
            // an empty KeyWords gives false.
            return KeyWords.Any(x => message.IndexOf(x, System.StringComparison.OrdinalIgnoreCase) > -1);
        }
    }
}
