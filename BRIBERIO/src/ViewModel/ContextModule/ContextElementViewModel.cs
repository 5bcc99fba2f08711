/*
 * Tree node wrapping one model (context, site, page or validator) with its child nodes, expansion
 * state and a hover hint. Setting Model decides CanBeChanged by exact runtime type and rebuilds
 * Hint from the model name. ContextActions offers one menu entry per stored site, and each entry
 * swaps that site in as this node's model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using BRIBERIO.Abstract.UI;
using BRIBERIO.MVVM;
using BRIBERIO.Abstract;


using BRIBERIO.Model;
using BRIBERIO.Services;

namespace BRIBERIO.ViewModel.ContextModule
{
    /// <summary>
    /// Context could contain  site->page-> validator
    /// </summary>
    public class ContextElementViewModel : BindableBase
    {
        private ModelBase _model;
        private ObservableCollection<ContextElementViewModel> _children;
        private ICommand _PreviewDropCommand;
        private bool _expanded;
        private bool _canBeChanged;
        private ICommand _changeModel;
        private string _hint;

        public bool CanBeChanged
        {
            get { return _canBeChanged; }
            set
            {
                SetProperty(ref _canBeChanged, value);
            }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set { SetProperty(ref _expanded, value); }
        }

        public ObservableCollection<ContextElementViewModel> Children
        {
            get { return _children; }
            set
            {
                SetProperty(ref _children, value);
            }
        }

        /// <summary>
        /// The value must not be null, since GetType is called on it. Only an exact Site type
        /// counts as changeable, so a subclass of Site would not. CanBeChanged is set before
        /// refreshHint because the hint reads it.
        /// </summary>
        public ModelBase Model
        {
            get { return _model; }
            set
            {
                SetProperty(ref _model, value);
                
                if (value.GetType() == typeof(BRIBERIO.Model.Site))
                {
                    CanBeChanged = true;
                }
                else
                {
                    CanBeChanged = false;
                }
                refreshHint();
            }
        }

        /// <summary>
        /// For example, a site named Main gets the hint "Main (right click to change)", while a
        /// page named Main gets just "Main".
        /// </summary>
        private void refreshHint()
        {
            StringBuilder builder = new StringBuilder(Model.Name);
            if (CanBeChanged)
            {
               builder.Append(" (right click to change)");
            }
            Hint = builder.ToString();
        }

        public string Hint
        {
            get { return _hint; }
            set
            {
                SetProperty(ref _hint, value);
            }
        }

        /// <summary>
        /// Children starts empty, so nodes built from initializers that omit Children can still
        /// have children added.
        /// </summary>
        public ContextElementViewModel()
        {
           
            Children = new ObservableCollection<ContextElementViewModel>();


        }


        public class ContextMenuViewModel
        {
            public string Name { get; set; }
            public ICommand Command { get; set; }

        }

        /// <summary>
        /// Builds a new list on every read, loading the stored sites each time.
        /// </summary>
        public IList<ContextMenuViewModel> ContextActions
        {
            get
            {
                return new List<ContextMenuViewModel>(
                    SiteService.Instance.GetStoredItems().Select(WrapToCommand));
            }

        }

        /// <summary>
        /// The command replaces only Model; Children are kept, so existing pages stay under the
        /// newly chosen site.
        /// </summary>
        protected ContextMenuViewModel WrapToCommand(ModelBase mb)
        {
            return new ContextMenuViewModel()
            {
                Command = new DelegateCommand(() => Model = mb),
   
                Name = mb.Name

            };
        }
    }
}
