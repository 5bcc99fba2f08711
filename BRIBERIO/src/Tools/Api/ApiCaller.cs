using System.Text;
using BRIBERIO.API;

namespace BRIBERIO.Tools.Api
{
    public static class ApiCaller
    {
        /// <summary>
        /// Builds a call such as "api.method(a,b);". Arguments are joined as given, so callers must
        /// pass ready JavaScript literals.
        /// </summary>
        public static string GetMethodCalling(string method, params string[] args)
        {
            return new StringBuilder(ElrorenPreferences.GetApiObjectName()).Append('.')
                .Append(method).Append('(')
                .Append(string.Join(",", args)).Append(");").ToString();
        }
    }
}
