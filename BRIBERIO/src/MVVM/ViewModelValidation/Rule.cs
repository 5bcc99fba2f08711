using BRIBERIO.Abstractions.ViewModelValidation;
using BRIBERIO.ViewModel.Abstractions;
using System;

namespace BRIBERIO.MVVM.ViewModelValidation
{
    /// <summary>
    /// Ties a message-producing check to one property of a view model so a failure can raise change
    /// notification for that field.
    /// </summary>
    public class Rule : IRule
    {
        private readonly Func<string> _func;
        private readonly AbstractValidableViewModel _obj;
        private readonly string _propertyname;


        protected Rule(Func<string> func, AbstractValidableViewModel obj, string propertyName)
        {

            this._func = func;
            this._obj = obj;
            this._propertyname = propertyName;
        }

        public static Rule Create(Func<string> func, AbstractValidableViewModel obj, string propertyName)
        {
            return new Rule(func, obj, propertyName);
        }

        /// <summary>
        /// A null func or an empty message both yield a default Error, which counts as passing.
        /// </summary>
        public Error Check()
        {
            if (_func != null)
            {
                string message = _func();
                if (!string.IsNullOrEmpty(message))
                {
                    return new Error()
                    {
                        Name = this._propertyname,
                        ErrorMessage = message
                    };
                }
            }

            return new Error();

        }

        /// <summary>
        /// Raises change notification for the rule's property so bound fields re-read their error.
        /// </summary>
        public void Notify()
        {
            _obj.NotifyPropertyChanged(this._propertyname);

        }
    }
}
