using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BRIBERIO.Tools
{
    public static class RegexTool
    {
        /// <summary>
        /// One item per match: [0] is the whole match, then its groups in order.
        /// </summary>
        public static IEnumerable<string[]> All(string input, string pattern)
        {
            return Regex.Matches(input, pattern).Cast<Match>()
                .Select(m => m.Groups.Cast<Group>().Select(g => g.Value).ToArray())
                .ToList();
        }
    }
}
