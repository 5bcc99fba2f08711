using System.Collections.Generic;
using BRIBERIO.API.Testing.Validators;

namespace BRIBERIO.Common
{
    /// <summary>
    /// Maps each user validation method, by its name, to the behavior that runs it.
    /// </summary>
    public static class MethodToValidatorMapper
    {
        public static IEnumerable<MethodToValidatorMappingItem> Map { get; } = new List<MethodToValidatorMappingItem>
        {
            new MethodToValidatorMappingItem { Name = Resource.Validation_Method_XPath_Equals, Type = typeof(XPathCustomValidationBehavior) },
            new MethodToValidatorMappingItem { Name = Resource.Validation_Method_XPath_Exist, Type = typeof(XPathExistCustomValidationBehavior) },
            new MethodToValidatorMappingItem { Name = Resource.Validation_Method_JS_Exist, Type = typeof(JavaScriptExistCustomValidationBehavior) },
            new MethodToValidatorMappingItem { Name = Resource.Validation_Method_Js_Run, Type = typeof(JavaScriptExecuteCustomValidationBehavior) }
        };
    }
}
