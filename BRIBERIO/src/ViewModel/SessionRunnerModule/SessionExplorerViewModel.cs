using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BRIBERIO.Common;
using BRIBERIO.MVVM;
using BRIBERIO.ViewModel.NodeModule;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    /// <summary>
    /// The session tree with a selected node and a status filter; a node stays visible while it
    /// or one of its descendants matches the filter.
    /// </summary>
    public class SessionExplorerViewModel : BindableBase
    {
        private RootSessionRunnerNodeViewModel _root;
        private ObservableCollection<AbstractSessionRunnerNodeViewModel> _rootAsCollection;
        private AbstractSessionRunnerNodeViewModel _selectedNode;
        private ViewFilter _selectedFilter;

        public RootSessionRunnerNodeViewModel Root
        {
            get { return _root; }
            set
            {
                SetProperty(ref _root, value);
                // Each new root gets a new one-item collection, so a tree bound to
                // RootAsCollection shows it. A null root gives a collection holding one null.
                RootAsCollection = new ObservableCollection<AbstractSessionRunnerNodeViewModel> {value};
            }
        }

        /// <summary>
        /// The root as the one item of a tree's items source.
        /// </summary>
        public ObservableCollection<AbstractSessionRunnerNodeViewModel> RootAsCollection
        {
            get { return _rootAsCollection; }
            set { SetProperty(ref _rootAsCollection, value); }
        }

        public AbstractSessionRunnerNodeViewModel SelectedNode
        {
            get { return _selectedNode; }
            set
            {
                SetProperty(ref _selectedNode, value);
                // The inspector follows every change of selection, including a null selection.
                NodeInspector.Node = value;
            }
        }

        public NodeInspectorViewModel NodeInspector { get; } = new NodeInspectorViewModel();

        public List<ViewFilter> Filters { get; }

        public ViewFilter SelectedFilter
        {
            get { return _selectedFilter; }
            set
            {
                SetProperty(ref _selectedFilter, value);
                // Only a change of filter re-runs it. Setting Root does not apply the current
                // filter.
                if (Root != null)
                {
                    applyFilter(Root);
                }
            }
        }

        public SessionExplorerViewModel()
        {
            // Each outcome groups two status values, so its filter matches either one.
            var passed = new[] {ComponentStatusValue.Passed, ComponentStatusValue.Successed};
            var failed = new[] {ComponentStatusValue.Failed, ComponentStatusValue.Error};
            var warned = new[] {ComponentStatusValue.Warnings, ComponentStatusValue.Warning};
            Filters = new List<ViewFilter>
            {
                filter(Resource.all_nodes, (ComponentStatusValue[]) Enum.GetValues(typeof(ComponentStatusValue))),
                filter(Resource.passed_nodes, passed),
                filter(Resource.failed_nodes, failed),
                filter(Resource.warned_nodes, warned),
                filter(Resource.failed_or_warned_nodes, failed.Concat(warned).ToArray()),
                filter(Resource.passed_or_warned_nodes, passed.Concat(warned).ToArray()),
                filter(Resource.unreachable_nodes, ComponentStatusValue.Unreachable)
            };
            // The backing field is set directly, so construction runs no filter pass.
            _selectedFilter = Filters[0];
        }

        private static ViewFilter filter(string name, params ComponentStatusValue[] values)
        {
            return new ViewFilter {Name = name, Values = new ComponentStatusValueSet(values)};
        }

        private bool applyFilter(AbstractSessionRunnerNodeViewModel node)
        {
            // Every child is visited, so no branch keeps a stale visibility.
            var childVisible = node.Childs.Select(applyFilter).ToList().Any(x => x);
            // A parent stays visible when any child does, even if its own status is filtered out.
            node.Visible = childVisible || SelectedFilter.Values.Contains(node.ComponentStatus);
            return node.Visible;
        }
    }
}
