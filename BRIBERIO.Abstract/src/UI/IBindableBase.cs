/*
 * Change notification for bindings. One overload names the property by lambda; the other takes the
 * caller's member name when no name is given.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace BRIBERIO.Abstract.UI
{
    public interface IBindableBase : INotifyPropertyChanged
    {
        void OnPropertyChanged<TProperty>(Expression<Func<IBindableBase, TProperty>> propertyLambda);
        void OnPropertyChanged([CallerMemberName] string name = null);
    }
}
