using BRIBERIO.MVVM;
using BRIBERIO.ViewModel.SessionRunnerModule;

namespace BRIBERIO.ViewModel.NodeModule
{
    /// <summary>
    /// The node shown by the node inspectors view: the session explorer's selected node.
    /// </summary>
    public class NodeInspectorViewModel : BindableBase
    {
        private AbstractSessionRunnerNodeViewModel _node;

        public AbstractSessionRunnerNodeViewModel Node
        {
            get { return _node; }
            set { SetProperty(ref _node, value); }
        }
    }
}
