using System.Threading;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Common;
using BRIBERIO.Tools;
using BRIBERIO.ViewModel;

namespace BRIBERIO.API.Testing.Validators
{
    /// <summary>
    /// Passes when each subquery produces a value other than "false", "null", "0" or "undefined".
    /// Each subquery is retried until it does or the attempts run out.
    /// </summary>
    public class JavaScriptExistCustomValidationBehavior : CustomValidationBehavior
    {
        public JavaScriptExistCustomValidationBehavior()
        {
            Method = Resource.Validation_Method_JS_Exist;
        }

        /// <summary>
        /// This method implements executing query for IExistCustomValidator.
        /// </summary>
        /// <param name="pageBrowser">Browser that contains webPage on which subquery will be evaluated.</param>
        /// <param name="stateMachine">State machine it is inherited component checkState is State.State.Empty.</param>
        /// <param name="query">Array that contain subquery or few subqueries to execute.</param>
        /// <returns>String that represent if subquary returned any object/value (true) or null (false)</returns>
        protected override string ExecuteQuery(IWebPage pageBrowser, IStateMachine stateMachine, string[] query)
        {
            string result = FALSE;
            foreach (string subquery in query)
            {
                // The counter drops twice per loop, so a limit of 10 gives about 5 attempts, each
                // about 100 ms apart.
                int counter = ElrorenPreferences.GetJsExecutionMaxTry();
                // Each subquery starts from "false"; the first one that never gives a value
                // ends the loop, so "true" is returned only when every subquery found one.
                result = FALSE;

                while ((counter--) > 0 && result != TRUE)
                {
                    Thread.Sleep(100);
                    // The state action runs before each attempt so the page can move on between
                    // tries.
                    stateMachine.ProvideStateAction();
                    result = getStepResult(pageBrowser, stateMachine, subquery);
                    counter--;
                }
                if (result != TRUE)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// This method represent checking of result of evaluating subquery.
        /// </summary>
        /// <param name="pageBrowser">Browser that contains webPage on which subquery will be evaluated.</param>
        /// <param name="stateMachine">State machine it is inherited component checkState is State.State.Empty.</param>
        /// <param name="subquery">String that represent subquery string.</param>
        /// <returns>String that returned object is null or undefined (false) or object (true)</returns>
        private string getStepResult(IWebPage pageBrowser, IStateMachine stateMachine, string subquery)
        {
            string result = pageBrowser.ExecuteJs(subquery);

            pageBrowser.WaitForActions(stateMachine);

            // These exact strings count as missing. Any other text, including an empty string,
            // counts as present.
            if (result == "false" || result == "null" || result == "0")
            {
                return FALSE;
            }

            return result != "undefined" ? TRUE : FALSE;
        }
    }
}
