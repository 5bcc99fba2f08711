/*
 * Pairs a view adapter with its view model so both travel together.
 */
using BRIBERIO.Abstractions.UIAbstractions;

namespace BRIBERIO.MVVM
{
    public class ViewToken
    {
        public IViewAdapter View { get; set; }
        public BindableBase ViewModel { get; set; }

    }
}
