using System;
using BRIBERIO.Abstract;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    /// <summary>
    /// Set when a run is stopped: the next state action throws, which ends the run.
    /// </summary>
    public class CancelledState : State
    {
        public CancelledState(IStateMachine stateMachine) : base(stateMachine)
        {
        }

        public override void StateAction()
        {
            throw new OperationCanceledException(Resource.Message_Operation_was_cancelled);
        }
    }
}
