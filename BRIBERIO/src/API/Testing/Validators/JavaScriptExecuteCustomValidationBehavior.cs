using System;
using System.Collections.Generic;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Common;
using BRIBERIO.Extensions;
using BRIBERIO.Model;
using BRIBERIO.Production;
using BRIBERIO.Services;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.ViewModel;

namespace BRIBERIO.API.Testing.Validators
{
    /// <summary>
    /// Runs script steps, then runs every default validator on the resulting page. A last step
    /// that does not give "true", or a failing default validator, turns the result to "false".
    /// </summary>
    public class JavaScriptExecuteCustomValidationBehavior : CustomValidationBehavior
    {
        public JavaScriptExecuteCustomValidationBehavior()
        {
            Method = Resource.Validation_Method_Js_Run;
            _componentState = new ComponentState();
        }

        /// <summary>
        /// This value is shared across calls. It is reset at the start of each call so an earlier
        /// failure does not carry over.
        /// </summary>
        string _totalResult = TRUE;
        ComponentState _componentState;


        protected override string ExecuteQuery(IWebPage webPage, IStateMachine stateMachine, string[] query)
        {
            // The defaults are read before the try block, so a failure there is not caught here.
            List<Validator> defaultValidators = ValidatorService.Instance.GetDefaultItems();
            try
            {
                _totalResult = TRUE;
                string totalResult = execute(webPage, stateMachine, query);

                // The defaults run after the script steps, so they check the page state that the
                // script left behind.
                RunValidators(webPage, stateMachine, defaultValidators);

                /* OK validationResult: a script result other than "true" fails the check */
                if (totalResult != "true")
                {
                    _totalResult = FALSE;
                }
            }
            catch (Exception e)
            {
                // Errors build up in the instance state across calls and are never cleared here.
                _componentState.Errors.Add(new ComponentMessage
                {
                    Exception = e,
                    Message = Resource.JavaScriptExecuteCustomValidator_ExecuteQuery_Query_execution_error__ + string.Join(";", query ?? new string[0])
                });

                return FALSE;
            }

            return _totalResult;
        }


        private string execute(IWebPage webPage, IStateMachine stateMachine, string[] query)
        {
            string result = "";
            // Only the last subquery's result is kept. After each step the code waits for the
            // page's actions to finish.
            foreach (string subquery in query)
            {
                result = webPage.ExecuteJs(subquery);
                webPage.WaitForActions(stateMachine);
            }
            LogsManager.I<JavaScriptExecuteCustomValidationBehavior>(result);
            return result;
        }

        private void RunValidators(IWebPage webPage, IStateMachine stateMachine, IEnumerable<Validator> validators)
        {
            foreach (var validator in validators)
            {
                try
                {
                    var componentState = validator.Validate(webPage, stateMachine);

                    if (componentState.ComponentStatus != ComponentStatusValue.Successed)
                    {
                        _componentState.Errors.AddRange(componentState.Errors);
                        _componentState.Warnings.AddRange(componentState.Warnings);
                        _componentState.Logs.AddRange(componentState.Logs);

                        _totalResult = FALSE;
                    }
                }
                catch (Exception e)
                {
                    // A validator that throws adds an error and sets "false".
                    _componentState.Errors.Add(ComponentMessagesPool.GetInnerErrorMessage(e));
                    _totalResult = FALSE;
                }
            }
        }
    }
}
