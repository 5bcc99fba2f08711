using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;

namespace BRIBERIO.API.Testing
{
    /// <summary>
    /// An action run on a loaded page.
    /// </summary>
    public interface IPageActionHandler
    {
        IWebPage Page { get; set; }

        void DoAction(IStateMachine stateMachine);
    }
}
