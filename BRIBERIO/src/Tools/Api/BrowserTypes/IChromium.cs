using BRIBERIO.Abstract;

namespace BRIBERIO.Tools.Api.BrowserTypes
{
    /// <summary>
    /// Marks the factory of the Chromium-based browser; Browser.BrowserReflectionType names it.
    /// </summary>
    public interface IChromium : IBrowserAdapterFactory
    {
    }
}
