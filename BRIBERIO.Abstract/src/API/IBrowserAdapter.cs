/*
 * Contract for a browser engine wrapper. It loads pages as IWebPage and creates global JavaScript
 * objects that AbstractInlinedApi binds callbacks onto. It raises URL events through settable
 * handler properties and carries a component state for errors, warnings and logs.
 * IGlobalObjectAdapter maps a script-visible name to a callback that takes string arguments.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Common;

namespace BRIBERIO.Abstract.API
{
    public interface IBrowserAdapter : IDisposable
    {
        string[] SelectFiles();
        AbstractInlinedApi InlinedApi { get; set; }
        IGlobalObjectAdapter CreateGlobalJavascriptObject(string briberioInlinedProxy);

        IComponentState ComponentState { get; set; }


        EventHandler<UrlEventArgs> AddressChanged { get; set; }
        
        void Stop();
        Task<IWebPage> GetWebPage(Uri uri);
        EventHandler<UrlEventArgs> OnRequest { get; set; }
        EventHandler<UrlEventArgs> OnProcessingStart { get; set; }
        EventHandler<UrlEventArgs> OnProcessingEnd { get; set; }
        void ClearSession();
        void Reset();
        void ProcessingEnd();
        void ProcessingStart();
    }

    public interface IGlobalObjectAdapter
    {
        void Bind(string name, Action<string[]> action);
    }
}
