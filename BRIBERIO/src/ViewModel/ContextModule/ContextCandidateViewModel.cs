using System.Collections.Generic;
using BRIBERIO.MVVM;
using BRIBERIO.Abstract;

namespace BRIBERIO.ViewModel.ContextModule
{
    /// <summary>
    /// Represents context candidate
    /// </summary>
    public class ContextCandidateViewModel : BindableBase
    {
        /// <summary>
        /// Model
        /// </summary>
        public ModelBase Model
        {
            get
            {
                return _model;
            }

            set
            {
                // Replacing the model raises a change notification; changes inside the model
                // itself are not observed here.
                SetProperty(ref _model, value);
            }
        }


        /// <summary>
        /// Children
        /// </summary>
        public List<ContextCandidateViewModel> DefaultChildren = new List<ContextCandidateViewModel>();


        /// <summary>
        /// Underying Model property
        /// </summary>
        private ModelBase _model;
    }
}
