/*
 * Adapts an Awesomium JSObject so callers can bind script-callable methods that receive plain
 * string arguments.
 */
using System;
using System.Linq;
using Awesomium.Core;
using BRIBERIO.Abstract.API;

namespace BRIBERIO.Chromium
{
    public class AwesomiumGlobalJsObject :IGlobalObjectAdapter
    {
        private JSObject _jsObject;

        public AwesomiumGlobalJsObject(JSObject jsObject)
        {
            _jsObject = jsObject;
        }

        public void Bind(string name, Action<string[]> action)
        {
            // Each argument is converted with ToString; the callback returns null to the script.
            _jsObject.Bind(name, (s, a) =>
            {
                action(a.Arguments.Select(x => x.ToString()).ToArray());
                return null;
            });
        }
    }
}
