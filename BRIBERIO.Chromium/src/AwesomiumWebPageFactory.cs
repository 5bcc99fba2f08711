/*
 * Creates AwesomiumWebPage objects that share one web view and browser adapter, each given its own
 * expected URL as its starting TargetUrl.
 */
using Awesomium.Core;
using BRIBERIO.Abstract.API;
using BRIBERIO.Utils.Nlog;

namespace BRIBERIO.Chromium
{
    public class AwesomiumWebPageFactory
    {
        private IWebView _wc;
        private readonly IBrowserAdapter _browserAdapter;

        public AwesomiumWebPageFactory(IWebView wc, IBrowserAdapter ba)
        {
            _wc = wc;
            _browserAdapter = ba;
        }
       
        public IWebPage GetPage(string expectedUrl)
        {
            return new AwesomiumWebPage(_wc, _browserAdapter, expectedUrl);
        }
    }
}
