using System.Collections.Generic;
using BRIBERIO.Abstract;
using BRIBERIO.API.Testing.Validators;
using BRIBERIO.Model;

namespace BRIBERIO.Production
{
    /// <summary>
    /// Built-in validators that users cannot edit. Each Id is a fixed key string.
    /// </summary>
    public class NativeValidatorConfig
    {
        public static readonly Validator JsConsoleErrorsValidator = new Validator
        {
            Behavior = typeof(JsConsoleErrorsValidationBehavior),
            Name = Resource.Js_Console_Errors_Validator_Name,
            Description = Resource.Js_Console_Validator_Description,
            IsEditable = false,
            Id = "JsConsoleErrorsValidator"
        };


        public static readonly Validator JsConsoleWarningsValidator = new Validator
        {
            Behavior = typeof(JsConsoleWarningsValidationBehavior),
            Name = Resource.Js_Console_Warnings_Validator_Name,
            Description = Resource.Js_Console_Validator_Description,
            IsEditable = false,
            Id = "JsConsoleWarningsValidator"
        };


        public static readonly Validator FatalErrorValidator = new Validator
        {
            Behavior = typeof(FatalErrorValidationBehavior),
            Name = Resource.Fatal_Error_Validator_Name,
            Description = Resource.Fatal_Error_Validator_Description,
            IsEditable = false,
            Id = "FatalErrorValidator"
        };


        public static readonly Validator InlinedIssuesRegexValidator = new Validator
        {
            Behavior = typeof(InlinedIssuesRegexValidationBehavior),
            Name = Resource.Inlined_Issues_Regex_Validator_Name,
            Description = Resource.Inlined_Issues_Regex_Validator_Description,
            IsEditable = false,
            Id = "InlinedIssuesRegexValidator"
        };

        public static readonly Validator ExpectedUrlValidator = new Validator
        {
            Behavior = typeof(ExpectedUrlValidationBehavior),
            Name = Resource.Expected_Url_Validator_Name,
            Description = Resource.Expected_Url_Validator_Description,
            IsEditable = false,
            Id = "ExpectedUrlValidator"
        };

        public static readonly Validator RequestsStatusValidator = new Validator
        {
            Behavior = typeof(RequestsStatusValidationBehavior),
            Name = Resource.Requests_Status_Validator_Name,
            Description = Resource.Requsets_Validator_Description,
            IsEditable = false,
            Id = "RequestsStatusValidator"
        };

        /// <summary>
        /// The Zend error validator is defined here but is not in the list that GetNativeValidators
        /// returns.
        /// </summary>
        public static readonly Validator ZendErrorValidator = new Validator
        {
            Behavior = typeof(ZendErrorValidationBehavior),
            Name = Resource.Zend_Error_Validator_Name,
            Description = Resource.Zend_Error_Validator_Description,
            IsEditable = false,
            Id = "ZendErrorValidator"
        };


        /// <summary>
        /// A new list is built on each call, so a caller can change it without affecting others.
        /// The Validator instances in it are shared statics, so changing one affects every caller.
        /// </summary>
        public static List<Validator> GetNativeValidators()
        {
            // This is the order in which the native validators are listed: requests, console
            // warnings, console errors, server errors, inline issues, then the expected address.
            return new List<Validator>
            {
                RequestsStatusValidator,
                JsConsoleWarningsValidator,
                JsConsoleErrorsValidator,
                FatalErrorValidator,
                InlinedIssuesRegexValidator,
                ExpectedUrlValidator
            };
        }
    }
}
