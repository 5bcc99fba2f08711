using System;
using BRIBERIO.Tools.Mvvm;

namespace BRIBERIO.MVVM
{
    /// <summary>
    /// A command that re-queries CanExecute when the watched view model raises PropertyChanged.
    /// The properties come from the selector registered in IoC; with none registered, any
    /// property counts.
    /// </summary>
    public class WatchedDelegateCommand<TViewModel> : DelegateCommand where TViewModel : BindableBase
    {
        private readonly PropertiesWatcher<TViewModel> _watcher;

        public WatchedDelegateCommand(TViewModel owner, Action execute, Func<bool> canExecute) : base(execute, canExecute)
        {
            try
            {
                _watcher = new PropertiesWatcher<TViewModel>();
            }
            catch (Exception)
            {
                // No selector is registered for this view model type.
                _watcher = null;
            }
            owner.PropertyChanged += (sender, args) =>
            {
                if (_watcher == null || _watcher.PropertiesToWatch.Count == 0 || _watcher.CanRaise(args.PropertyName))
                {
                    RaiseCanExecuteChanged();
                }
            };
        }
    }
}
