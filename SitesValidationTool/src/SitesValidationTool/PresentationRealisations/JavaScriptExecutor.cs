/*
 * Runs JavaScript in an Awesomium WebControl through the control's Dispatcher, so the call happens
 * on the UI thread, and returns the script's result as a string. The second overload forwards to
 * the first, passing a new FiddlerRequestsListener.
 */
using System;
using System.Threading.Tasks;
using Awesomium.Windows.Controls;
using BRIBERIO.Tools.Web;
using BRIBERIO.Utils.Nlog;

namespace SitesValidationTool.PresentationRealisations
{
    public static class JavaScriptExecutor
    {
        public static async Task<string> ExecuteWithResult(this WebControl webControl, string jsCode, FiddlerRequestsListener fiddlerRequestsListener)
        {
            Action action = null;
            // Stays empty if the control is null, or if the script throws anything except
            // OperationCanceledException; such errors are logged with the script text.
            string result = "";
            if (webControl != null)
            {
                try
                {
                    webControl.Dispatcher.Invoke(action = () => result = (string)webControl.ExecuteJavascriptWithResult(jsCode));
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogsManager.E(typeof(JavaScriptExecutor), e, $"Js error: {jsCode}");
                }
            }
            return result;
        }

        public static async Task<string> ExecuteWithResult(this WebControl webControl, string jsCode)
        {
            return await webControl.ExecuteWithResult(jsCode, new FiddlerRequestsListener()).ConfigureAwait(false);
        }
    }
}
