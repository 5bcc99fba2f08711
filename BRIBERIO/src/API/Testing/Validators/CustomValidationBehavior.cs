using System;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Common;
using BRIBERIO.Tools.Api;
using BRIBERIO.ViewModel;

namespace BRIBERIO.API.Testing.Validators
{
    /// <summary>
    /// Base for user-defined checks. A subclass runs the evaluated query, and Validate compares the
    /// returned text with the expected result.
    /// </summary>
    public class CustomValidationBehavior : IValidationBehavior
    {
        public string Method { get; set; }

        /// <summary>
        /// These strings are what the query results are compared against. The comparison ignores
        /// case, so "True" also matches "true".
        /// </summary>
        public static string TRUE = "true";
        public static string FALSE = "false";

        protected string[] evaluateDirectivesFromQuery(string query)
        {
            return DirectivesEvaluator.Evaluate(query);
        }

        protected virtual string ExecuteQuery(IWebPage webPage, IStateMachine stateMachine, string[] query)
        {
            // The base returns an empty string, so only an empty expected result passes.
            return "";
        }

        public IComponentState Validate(IValidator validator, IWebPage page, IStateMachine stateMachine)
        {
            var componentState = new ComponentState();
            try
            {
                string[] query = evaluateDirectivesFromQuery(validator.Query);
                componentState.Logs.Add(ComponentMessagesPool.GetCustomValidatorStartingMessage(string.Join(";", query)));

                string result = ExecuteQuery(page, stateMachine, query);

                // A null result from a subclass throws here, and the catch turns it into an Error.
                if (result.Equals(validator.ExpectedResult, StringComparison.InvariantCultureIgnoreCase))
                {
                    componentState.ComponentStatus = ComponentStatusValue.Successed;
                    componentState.Logs.Add(ComponentMessagesPool.GetSuccessfullValidationMessage());
                }
                else
                {
                    componentState.ComponentStatus = ComponentStatusValue.Error;
                    componentState.Errors.Add(ComponentMessagesPool.GetErrorMessage(GetType(), validator.Name, validator.Query, validator.ExpectedResult, result));
                }
            }
            catch (Exception e)
            {
                componentState.ComponentStatus = ComponentStatusValue.Error;
                componentState.Errors.Add(ComponentMessagesPool.GetExceptionMessage(e, GetType(), validator.Name, validator.Query));
            }
            return componentState;
        }
    }
}
