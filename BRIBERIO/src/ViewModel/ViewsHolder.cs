using System.Collections.Generic;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.MVVM;

namespace BRIBERIO.ViewModel
{
    /// <summary>
    /// Keeps the registered views with the view models they were bound to.
    /// </summary>
    public static class ViewsHolder
    {
        public static List<ViewToken> Views { get; } = new List<ViewToken>();

        public static void RegisterView(IViewAdapter view)
        {
            Views.Add(new ViewToken { View = view, ViewModel = view.DataContext as BindableBase });
        }
    }
}
