/*
 * Lets page JavaScript call back into C#. InjectApiObject asks the browser adapter for a named
 * global object and binds five script callbacks to it, and the two script getters return
 * JavaScript that calls that object. Subclasses handle mutations, file uploads, cache clearing and
 * reset. The awaitable callback only raises IsAwaitableStep, and registerError prints its
 * arguments to the console.
 */
using System;
using System.Linq;

namespace BRIBERIO.Abstract.API
{
    public abstract class AbstractInlinedApi
    {
        public string CurrentFilesDirectory { get; set; }
        public int MutationTimeStamp { get; set; }
        public bool IsAwaitableStep { get; set; }
        /// <summary>
        /// Ignores its arguments. This class only ever sets the flag to true and never clears it.
        /// </summary>
        public void AwaitableStep(string[] args)
        {
            IsAwaitableStep = true;
        }

        public IStateMachine StateMachine { get; set; }

        public abstract void Reset();

        public abstract void ClearCache(string[] args);

        public IGlobalObjectAdapter GlobalObject { get; set; }

        /// <summary>
        /// Binds five callbacks by the names page script uses; a renamed key breaks every script
        /// calling the old name.
        /// </summary>
        public void InjectApiObject(IBrowserAdapter browserAdapter, string objectName)
        {
            IGlobalObjectAdapter gob = browserAdapter.CreateGlobalJavascriptObject(objectName);
            gob.Bind("awaitable", AwaitableStep);
            gob.Bind("mutated", Mutated);
            gob.Bind("clearCache", ClearCache);
            gob.Bind("uploadFiles", UploadFiles);
            gob.Bind("registerError", RegisterError);
        }

        /// <summary>
        /// Prints nothing for null arguments. Otherwise it joins the values with commas, such as
        /// the error, url and line passed by GetErrorHandler's script.
        /// </summary>
        private void RegisterError(string[] args)
        {
            if (args != null)
                Console.WriteLine(String.Join(",", args));
        }

        /// <summary>
        /// Both listeners call __SVTINLINEDAPI.mutated on each node insert or removal under the
        /// first body element. Mutated runs only if the API object was injected under that name.
        /// </summary>
        public string GetWatchMutationScript()
        {
            return "var target = document.getElementsByTagName('body')[0]; target.addEventListener(\"DOMNodeInserted\", function (ev) { __SVTINLINEDAPI.mutated();}, false);" +
                "target.addEventListener(\"DOMNodeRemoved\", function (ev) {__SVTINLINEDAPI.mutated();}, false);";
        }

        /// <summary>
        /// Assigns a page error handler that passes each error to the bound registerError.
        /// </summary>
        public string GetErrorHandler()
        {
            return "window.onerror = function (error, url, line) { __SVTINLINEDAPI.registerError(error, url, line); };";
        }
        public abstract void Mutated(string[] args);
        public abstract void UploadFiles(string[] args);
    }
}
