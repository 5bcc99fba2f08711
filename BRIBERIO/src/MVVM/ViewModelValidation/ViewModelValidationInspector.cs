/*
 * Collects rules, runs them in Validate and keeps each failing message keyed by property name,
 * where GetError and FirstError can read it. Validate clears the rule set after running, so rules
 * must be added again before the next Validate.
 */
using System.Collections.Generic;
using System.Linq;
using BRIBERIO.Abstractions.ViewModelValidation;
using BRIBERIO.Utils;

namespace BRIBERIO.MVVM.ViewModelValidation
{
    public class ViewModelValidationInspector
    {

        private readonly HashSet<IRule> _rules = new HashSet<IRule>();
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

        public string GetError(string column)
        {
            if (_errors.ContainsKey(column))
            {
                return _errors[column];
            }

            return string.Empty;

        }

        public void AddRule(IRule rule)
        {
            _rules.Add(rule);

        }

        /// <summary>
        /// Example: with one rule for Name that fails and one for Age that passes, only Name is
        /// stored and notified, and Validate returns false.
        /// </summary>
        public bool Validate()
        {
            // Errors from an earlier run are dropped first, so the result reflects only the rules
            // checked now.
            _errors.Clear();

            foreach (IRule r in _rules)
            {
                var result = r.Check();
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                     _errors.AddOrReplace(result.Name, result.ErrorMessage);
                     r.Notify();
                }
                
            }

            _rules.Clear();
            return !_errors.Any();
        }



        public void RemoveError(string propertyName)
        {
            _errors.AddOrReplace(propertyName, "");

        }

        public string FirstError()
        {
            // Returns null when no errors are stored.
            return _errors.Values.FirstOrDefault();
        }

    }
}
