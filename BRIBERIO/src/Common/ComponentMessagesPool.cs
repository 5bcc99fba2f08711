using System;
using System.Text;

namespace BRIBERIO.Common
{
    /// <summary>
    /// Builds the messages the validation behaviors add to a component state.
    /// </summary>
    public static class ComponentMessagesPool
    {
        public static ComponentMessage GetMessage(string text)
        {
            return new ComponentMessage { Message = text };
        }

        public static ComponentMessage GetSuccessfullValidationMessage()
        {
            return GetMessage(Resource.Passed);
        }

        public static ComponentMessage GetCustomValidatorStartingMessage(string joinedQuery)
        {
            return GetMessage(Resource.CustomValidator_Validate_Validation_query__ + joinedQuery);
        }

        /// <summary>
        /// Example: "Name [XPathCustomValidationBehavior]: Assertion error with query //h1. Expected
        /// result: Home. Actual result: About".
        /// </summary>
        public static ComponentMessage GetErrorMessage(Type behavior, string validatorName, string query, string expected, string actual)
        {
            return GetMessage(new StringBuilder(validatorName).Append(" [").Append(behavior.Name).Append("]: ")
                .Append(Resource.ComponentMessagesPool_GetErrorMessage__assertion_error_with_query_).Append(query)
                .Append(Resource.ComponentMessagesPool_GetErrorMessage_Expected_result_).Append(expected)
                .Append(Resource.ComponentMessagesPool_GetErrorMessage_Actual_result_).Append(actual).ToString());
        }

        public static ComponentMessage GetExceptionMessage(Exception e, Type behavior, string validatorName, string query)
        {
            return new ComponentMessage
            {
                Exception = e,
                Message = new StringBuilder(validatorName).Append(": ")
                    .Append(Resource.ComponentMessagesPool_GetExceptionMessage__executing_error_with_query_).Append(query)
                    .Append(Resource.ComponentMessagesPool_GetExceptionMessage___of_type_).Append(behavior.Name).ToString()
            };
        }

        public static ComponentMessage GetInnerErrorMessage(Exception e)
        {
            return new ComponentMessage { Exception = e, Message = Resource.JsExecuteInternalErrorMessage };
        }

        public static ComponentMessage GetExpectedUrlValidationStartingMessage()
        {
            return GetMessage(Resource.ComponentMessagesPool_GetExpectedUrlValidationStartingMessage_Expected_url_validation);
        }

        public static ComponentMessage GetExpectedUrlValidationWarningMessage(string expected, string actual)
        {
            return GetMessage(new StringBuilder(Resource.ComponentsMessagesPool_Expected_url_).Append(expected).Append(". ")
                .Append(Resource.ComponentsMessagesPool_Actual_url_).Append(actual).Append(". ")
                .Append(Resource.ComponentMessagesPool_This_may_indicate_unwanted_redirection).ToString());
        }

        public static ComponentMessage GetFatalErrorValidationStartingMessage()
        {
            return GetMessage(Resource.ComponentMessagesPool_GetFatalErrorValidationStartingMessage_Fatal_errors_validation);
        }

        public static ComponentMessage GetInlinedErrorValidationStartingMessage()
        {
            return GetMessage(Resource.ComponentMessagesPool_GetInlinedErrorValidationStartingMessage_Inlined_errors_and_warnings_validation);
        }

        public static ComponentMessage GetZendValidationStartingMessage()
        {
            return GetMessage(Resource.ComponentMessagesPool_GetZendValidationStartingMessage_Zend_Erorrs_Validation);
        }

        public static ComponentMessage GetJsConsoleWarningsValidationStartingMessage()
        {
            return GetMessage(Resource.ComponentMessagesPool_GetJsConsoleWarningsStartingMessage_JS_Console_Validation);
        }

        public static ComponentMessage GetJsConsoleErrorsValidationStartingMessage()
        {
            return GetMessage(Resource.ComponentMessagesPool_GetJsConsoleErrorsStartingMessage_JS_Console_Validation);
        }

        public static ComponentMessage GetFailedRequestsValidationStartingMessage()
        {
            return GetMessage(Resource.ComponentMessagesPool__requerstsValidationStartingMessage_Request_Validation);
        }

        /// <summary>
        /// Example: "Request is failed: GET http://host/a.png - HTTP 404".
        /// </summary>
        public static ComponentMessage GetFailedRequestMessage(RequestsLogMessage request)
        {
            return GetMessage(Resource.Message_Request_is_failed + string.Format(SystemResource.Message_HttpStatus, request.Method, request.Message, request.Status));
        }
    }
}
