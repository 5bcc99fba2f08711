/*
 * View model for one browser view. It holds the adapter, a processing flag, and the current
 * request and browsed URL. It raises PropertyChanged, with the property named by a lambda over
 * IBindableBase.
 */
using BRIBERIO.Abstract.API;
using System;
using System.Linq.Expressions;

namespace BRIBERIO.Abstract.MVVM
{
    public interface IBrowserViewModel
    {
        IBrowserAdapter BrowserAdapter { get; set; }
        bool Processing { get; set; }
        string CurrentRequest { get; set; }
        string BrowsedUrl { get; set; }
      
        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged<TProperty>(Expression<Func<BRIBERIO.Abstract.UI.IBindableBase, TProperty>> propertyLambda);
    }
}
