using System.Linq;
using BRIBERIO.Services;

namespace BRIBERIO.API.Browser
{
    /// <summary>
    /// Finds a browser by name in BrowserService; "*" means the default (first) one. Nothing is
    /// resolved on construction, since it is built before the IoC registrations.
    /// </summary>
    public class BrowserResolver
    {
        public Model.Browser GetBrowser(string name)
        {
            var browsers = BrowserService.Instance.GetItems();
            return name == "*" ? browsers.FirstOrDefault() : browsers.FirstOrDefault(x => x.Name == name);
        }
    }
}
