/*
 * Adapts one Awesomium web session for the rest of the program. The static constructor creates a
 * session that is routed through the Fiddler listener's proxy and has web security turned off. It
 * then publishes that session as Instance through the IoC container. The instance clears cookies
 * and cache on that session and sets cookies on it.
 */
using System.Net;
using Awesomium.Core;
using BRIBERIO.Abstract;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Ioc;
using BRIBERIO.MVVM;
using BRIBERIO.Tools.Web;

namespace BRIBERIO.Chromium
{
    public class AwesomiumWebSession : BindableBase, IWebSessionAdapter
    {
        static AwesomiumWebSession()
        {
            var webSession = WebCore.CreateWebSession(new WebPreferences {ProxyConfig = FiddlerRequestsListener.Proxy, WebSecurity = false});
            Instance = IocCore.Instance.Resolve<IWebSessionAdapter>(webSession);
        }

        public static IWebSessionAdapter Instance { get; set; }

        private WebSession _webSession;

        public WebSession WebSession
        {
            get {return _webSession;}
            set { SetProperty(ref _webSession, value); }
        }


        public AwesomiumWebSession(WebSession webSession)
        {
            WebSession = webSession;
            // Proxy keeps the proxy configuration the session was created with.
            Proxy = webSession.Preferences.ProxyConfig;
        }

        public void Clear()
        {
            WebSession.ClearCookies();
            WebSession.ClearCache();
        }

        /// <summary>
        /// Sets the cookie for the site at domain, which must be an absolute URI, or the Uri
        /// constructor throws.
        /// </summary>
        public void SetCookie(string domain, Cookie cookie)
        {
            WebSession.SetCookie(new System.Uri(domain), cookie.ToString(), true, true);
        }

        public string Proxy { get; private set; }
    }
}
