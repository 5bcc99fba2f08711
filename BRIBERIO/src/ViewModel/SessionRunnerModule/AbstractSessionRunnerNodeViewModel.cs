using System;
using System.Collections.ObjectModel;
using System.Linq;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.MVVM;
using BRIBERIO.Common;
using BRIBERIO.MVVM;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    /// <summary>
    /// One node of a session tree (root, site, page, validator). The whole tree is saved as a
    /// snapshot, so every node has a parameterless constructor.
    /// </summary>
    public abstract class AbstractSessionRunnerNodeViewModel : BindableBase
    {
        /// <summary>
        /// From the least to the most severe; a parent takes the last one found among its
        /// children.
        /// </summary>
        private static readonly ComponentStatusValue[] Severity =
        {
            ComponentStatusValue.Ready, ComponentStatusValue.Pending, ComponentStatusValue.Ignored,
            ComponentStatusValue.Passed, ComponentStatusValue.Successed, ComponentStatusValue.Warnings,
            ComponentStatusValue.Warning, ComponentStatusValue.Unreachable, ComponentStatusValue.Failed,
            ComponentStatusValue.Error
        };

        private string _name;
        private bool _visible;
        private ObservableCollection<AbstractSessionRunnerNodeViewModel> _childs;
        private IComponentState _componentState;
        private INodeTimingViewModel _timingViewModel;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { SetProperty(ref _visible, value); }
        }

        public ObservableCollection<AbstractSessionRunnerNodeViewModel> Childs
        {
            get { return _childs; }
            set { SetProperty(ref _childs, value); }
        }

        public IComponentState ComponentState
        {
            get { return _componentState; }
            set
            {
                SetProperty(ref _componentState, value);
                OnPropertyChanged(nameof(ComponentStatus));
            }
        }

        public ComponentStatusValue ComponentStatus
        {
            get { return ComponentState.ComponentStatus; }
        }

        public INodeTimingViewModel TimingViewModel
        {
            get { return _timingViewModel; }
            set { SetProperty(ref _timingViewModel, value); }
        }

        protected AbstractSessionRunnerNodeViewModel()
        {
            Visible = true;
            Childs = new ObservableCollection<AbstractSessionRunnerNodeViewModel>();
            ComponentState = new ComponentState();
            TimingViewModel = new NodeTimingViewModel();
        }

        /// <summary>
        /// Sets the node's status to the worst of its own and its children's.
        /// </summary>
        public void UpdateStatus()
        {
            ComponentState.ComponentStatus = Childs.Select(x => x.ComponentStatus).Concat(new[] {ComponentStatus})
                .OrderBy(x => Array.IndexOf(Severity, x)).Last();
            OnPropertyChanged(nameof(ComponentStatus));
        }

        protected void Fail(ComponentStatusValue status, string message)
        {
            ComponentState.Errors.Add(new ComponentMessage {Message = message});
            ComponentState.ComponentStatus = status;
        }
    }
}
