/*
 * Exposes a subclass's Reset to page JavaScript by creating a named global object through the
 * browser adapter and binding Reset to it.
 */
using System;

namespace BRIBERIO.Abstractions.WebAbstractions 
{
    public abstract class AbstractInlinedApi {
        public IBrowserAdapter BrowserAdapter { get; set; }
        public IGlobalObjectAdapter GlobalObject { get; set; }


        public void InjectApiObject(IBrowserAdapter browserAdapter) {
            BrowserAdapter = browserAdapter;

            IGlobalObjectAdapter webInterface =
                browserAdapter.CreateGlobalJavascriptObject(SystemResource.API_GLOBAL_OBJECT_NAME);

            // The Action wraps the virtual Reset, so script calls reach the subclass override.
            webInterface.Bind(SystemResource.apiMethod_reset, new Action(Reset));
        }

        public abstract void Reset();
    }
}
