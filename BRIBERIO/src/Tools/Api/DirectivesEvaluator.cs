using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BRIBERIO.Extensions;
using BRIBERIO.Services;
using BRIBERIO.Utils.Extensions;

namespace BRIBERIO.Tools.Api
{
    /// <summary>
    /// Expands directive placeholders in a script and splits the result into separate steps.
    /// </summary>
    public class DirectivesEvaluator
    {
        /// <summary>
        /// Built-in entries are registered once in the static constructor; AddDirective can only
        /// add to them.
        /// </summary>
        private static readonly Dictionary<string, Func<string>> _directivesMap;

        static DirectivesEvaluator()
        {
            _directivesMap = new Dictionary<string, Func<string>>();
            _directivesMap.Add(SystemResource.Directive_Random_Vin, () => VinGenerator.Generate());
            _directivesMap.Add(SystemResource.Directive_VinFromList, () => VinManager.Instance.GetRandomVin());
            // The marker becomes a step boundary when Evaluate splits the text.
            _directivesMap.Add(SystemResource.Directive_NewStep, () => "____NEWLINE____");
            _directivesMap.Add(SystemResource.Directive_AwaitableStep, () => "____NEWLINE____" + ApiCaller.GetMethodCalling("awaitable"));
            _directivesMap.Add(SystemResource.Directive_ClearCache, () => ApiCaller.GetMethodCalling("clearCache") + " true;____NEWLINE____");
        }

        /// <summary>
        /// An existing key is kept and the new functor is ignored, so the first registration wins.
        /// </summary>
        public static void AddDirective(string key, Func<string> functor)
        {
            if (!_directivesMap.ContainsKey(key))
            {
                _directivesMap.Add(key, functor);
            }
        }

        /// <summary>
        /// Returns one string per step; empty steps, such as those from adjacent markers, are
        /// dropped.
        /// </summary>
        public static string[] Evaluate(string input)
        {
            var currentDirectives = getCurrentDirectives(input);
            return aggregateQuery(input, currentDirectives);
        }

        private static IEnumerable<KeyValuePair<string, Func<string>>> getCurrentDirectives(string input)
        {
            // Only directives that appear in the input are chosen, so their functors run only when
            // used.
            return _directivesMap.Where(directive => input.ContainsIgnoreCase(directive.Key.AsVariable()));
        }

        private static string[] aggregateQuery(string input, IEnumerable<KeyValuePair<string, Func<string>>> currentDirectives)
        {
            // Each functor runs once, so every occurrence of a directive gets the same value, such
            // as one random VIN. A null functor gives an empty string. Placeholders match in any
            // letter case, as they are found.
            return currentDirectives.Aggregate(input, (current, currentDirective) => 
                Regex.Replace(current, Regex.Escape(currentDirective.Key.AsVariable()), ((currentDirective.Value?.Invoke()) ?? "").Replace("$", "$$"), RegexOptions.IgnoreCase)).Split(new[] { "____NEWLINE____" }, StringSplitOptions.RemoveEmptyEntries).ToArray();
        }
    }
}
