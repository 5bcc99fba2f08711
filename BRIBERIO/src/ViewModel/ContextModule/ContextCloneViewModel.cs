/*
 * Backs a dialog window for choosing one context to clone. It copies every context from the
 * context service into a bindable list, preselects the first, sets the title and wires the
 * inherited Save and Cancel commands. Save sets Accepted and closes the window, so Accepted and
 * CurrentContext hold the choice once it closes. Cancel only closes and does not set Accepted.
 * Processing and Message tell the bound view about progress and errors.
 */
using BRIBERIO.Model;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using System;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.ViewModel.Abstractions;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRIBERIO.ViewModel.ContextModule
{
    /// <summary>
    /// Context cloning result view model
    /// </summary>
    public class ContextCloneViewModel : AbstractWindowViewModel
    {
        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                SetProperty(ref _message, value);
            }
        }


        /// <summary>
        /// Underying Message property
        /// </summary>
        private string _message;


        /// <summary>
        /// Indicates, that importing is in progress
        /// </summary>
        public bool Processing
        {
            get
            {
                return _processing;
            }
            set
            {
                SetProperty(ref _processing, value);
            }
        }


        /// <summary>
        /// Underying Processing property
        /// </summary>
        private bool _processing;


        /// <summary>
        /// Contexts
        /// </summary>
        public ObservableCollection<Context> Contexts
        {
            get
            {
                return _contexts;
            }
            set
            {
                SetProperty(ref _contexts, value);
            }
        }


        /// <summary>
        /// Underying Contexts property
        /// </summary>
        private ObservableCollection<Context> _contexts;


        /// <summary>
        /// Current context
        /// </summary>
        public Context CurrentContext
        {
            get
            {
                return _currentContext;
            }
            set
            {
                SetProperty(ref _currentContext, value);
            }
        }


        /// <summary>
        /// Underying CurrentContext property
        /// </summary>
        private Context _currentContext;


        /// <summary>
        /// Ctor
        /// </summary>
        public ContextCloneViewModel()
        {
            // The list is copied from the service once, when the dialog is built, so contexts
            // added to the service afterwards appear only if Contexts is replaced.
            Contexts = new ObservableCollection<Context>(ContextService.Instance.GetItems());

            // FirstOrDefault gives null when the service returns no contexts, so CurrentContext
            // may start as null.
            CurrentContext = Contexts.FirstOrDefault();

            Title = "Clone context";

            Save = new DelegateCommand(SaveExecute);

            Cancel = new DelegateCommand(CancelExecute);
        }


        /// <summary>
        /// Cancel execute
        /// </summary>
        private void CancelExecute()
        {
            // When no window is attached, Cancel does nothing.
            if (Window != null)
            {
                Window.Close();
            }
        }


        /// <summary>
        /// Save execute
        /// </summary>
        private void SaveExecute()
        {
            try
            {
                // Accepted is set before the window closes, so it is already true by the time
                // anything reacts to the close.
                Accepted = true;

                Processing = true;

                Window.Close();
            }
            catch (System.Exception ex)
            {
                // If closing throws, Processing is cleared again so the view stops showing
                // progress, and the error goes to the log.
                Processing = false;

                LogsManager.E<ContextFromSiteMapViewModel>("context cloning importing error", ex);

                // The user sees only this short message, and the exception details go to the log.
                Message = "Error occured, more info in logs";
            }
        }
    }
}
