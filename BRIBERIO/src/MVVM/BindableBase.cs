using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using BRIBERIO.Abstract.UI;

namespace BRIBERIO.MVVM
{
    public abstract class BindableBase : IBindableBase
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the field and raises PropertyChanged only when the value changes.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }

        public void OnPropertyChanged<TProperty>(Expression<Func<IBindableBase, TProperty>> propertyLambda)
        {
            var body = propertyLambda.Body as UnaryExpression;
            var member = (body != null ? body.Operand : propertyLambda.Body) as MemberExpression;
            OnPropertyChanged(member.Member.Name);
        }

        public void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
