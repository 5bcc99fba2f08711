using BRIBERIO.Abstractions.UIAbstractions;

namespace BRIBERIO.Runner
{
    public class SvtrunnerBrowserView : IBrowserView
    {
        #region Implementation of IBrowserView

        /// <summary>
        /// Both members are empty because the offscreen runner has no visible view to attach to.
        /// </summary>
        public void SetBrowserInstance(object browserInstance)
        {
          
        }

        public void RemoveBrowserInstance()
        {
           
        }

        #endregion
    }
}
