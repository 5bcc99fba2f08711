/*
 * A validation rule that holds a method, a query, an expected result, a description and a behavior
 * type. Validate makes a new instance of that type on every call and passes it this validator, the
 * page and the state machine. The explicit IValidator members forward to the inherited Id, Name
 * and IsEditable.
 */
using System;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Utils.Extensions;

namespace BRIBERIO.Model
{
    public class Validator : BRIBERIO.Abstract.ModelBase, IValidator
    {
        public string Method { get; set; }

        public string ExpectedResult { get; set; }

        public string Query { get; set; }

        public string Description { get; set; }

        public Type Behavior { get; set; }
        public IComponentState Validate(IWebPage page, IStateMachine stateMachine)
        {
            // Behavior must have a public parameterless constructor and implement
            // IValidationBehavior; otherwise the "as" cast yields null and the next line throws.
            var behavior = Activator.CreateInstance(Behavior) as IValidationBehavior;

            return behavior.Validate(this, page, stateMachine);
        }

        /// <summary>
        /// Only Name gets a default here; Method, Query, ExpectedResult and Description stay null
        /// until they are set.
        /// </summary>
        public Validator()
        {
            Name = "New Validator";
        }

        public override bool ContainsText(string text)
        {
            return Name.ContainsIgnoreCase(text) ||
                   Query.ContainsIgnoreCase(text) ||
                   ExpectedResult.ContainsIgnoreCase(text) ||
                   Method.ContainsIgnoreCase(text) ||
                   Description.ContainsIgnoreCase(text);
        }

        /// <summary>
        /// These explicit members read and write the inherited properties, so callers that use
        /// IValidator see the same values.
        /// </summary>
        string IValidator.Id
        {
            get
            {
                return Id;
            }
            set
            {
                Id = value;
            }
        }

        string IValidator.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        bool IValidator.IsEditable
        {
            get
            {
                return base.IsEditable;
            }
            set
            {
                base.IsEditable = value;
            }
        }
    }
}
