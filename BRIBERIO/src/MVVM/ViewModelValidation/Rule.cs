/*
 * Wraps a message-producing delegate for one property of a view model. Check runs the delegate and
 * turns a non-empty message into an Error named after the property. Notify raises a change
 * notification for that property through the view model.
 */
using BRIBERIO.Abstractions.ViewModelValidation;
using BRIBERIO.ViewModel.Abstractions;
using System;

namespace BRIBERIO.MVVM.ViewModelValidation
{
    public class Rule : IRule
    {
        private readonly Func<string> _getMessage;
        private readonly AbstractValidableViewModel _viewModel;
        private readonly string _propertyName;


        /// <summary>
        /// The constructor is protected, so code outside this class and its subclasses creates
        /// rules through Create.
        /// </summary>
        protected Rule(Func<string> getMessage, AbstractValidableViewModel viewModel, string propertyName)
        {

            this._getMessage = getMessage;
            this._viewModel = viewModel;
            this._propertyName = propertyName;
        }

        public static Rule Create(Func<string> getMessage, AbstractValidableViewModel viewModel, string propertyName)
        {
            return new Rule(getMessage, viewModel, propertyName);
        }

        public Error Check()
        {
            if (_getMessage != null)
            {
                string message = _getMessage();
                if (!string.IsNullOrEmpty(message))
                {
                    return new Error()
                    {
                        Name = this._propertyName,
                        ErrorMessage = message
                    };
                }
            }

            // A null delegate, a null message or an empty message all end here. The default Error
            // has a null ErrorMessage, which callers treat as passing.
            return new Error();

        }

        public void Notify()
        {
            _viewModel.NotifyPropertyChanged(this._propertyName);

        }
    }
}
