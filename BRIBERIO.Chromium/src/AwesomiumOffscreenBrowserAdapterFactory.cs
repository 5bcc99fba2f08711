/*
 * Builds offscreen browser adapters: on the UI thread it creates a 640 by 480 web view on the
 * shared Awesomium web session, cancels every new window the page tries to open, wraps the view in
 * an AwesomiumBrowserAdapter, and logs each request URL the adapter reports.
 */
using Awesomium.Core;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Common;
using BRIBERIO.Ioc;
using BRIBERIO.Tools.Api.BrowserTypes;
using BRIBERIO.Utils.Nlog;
using UrlEventArgs = BRIBERIO.Common.UrlEventArgs;

namespace BRIBERIO.Chromium
{
    public class AwesomiumOffscreenBrowserAdapterFactory: IChromium, IBrowserAdapterFactory
    {
        public AwesomiumOffscreenBrowserAdapterFactory(IBrowserView view) { }
        /// <summary>
        /// The adapter is assigned inside Invoke, so it is returned only if Invoke has run the
        /// delegate by the time it returns.
        /// </summary>
        public IBrowserAdapter Create(bool withIndex)
        {            
            AwesomiumBrowserAdapter adapter = null;
            var ui = IocCore.Instance.Resolve<IUiAdapter>();
            ui.Invoke(() =>
            {                
                var ws = (AwesomiumWebSession.Instance as AwesomiumWebSession).WebSession;
                WebView wv = WebCore.DoWork(() => WebCore.CreateWebView(640, 480, ws));                
                // Cancelling each created-view request keeps popups and new windows from opening.
                wv.ShowCreatedWebView += (s, e) =>
                {
                    e.Cancel = true;
                };

                adapter = new AwesomiumBrowserAdapter(wv);
                adapter.OnRequest += (object sender, UrlEventArgs args) => LogsManager.I<AwesomiumBrowserAdapter>("request: " + args.Url);
            });
            return adapter;
        }
    }
}
