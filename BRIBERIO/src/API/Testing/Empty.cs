namespace BRIBERIO.Abstract
{
    /// <summary>
    /// The state a machine starts in; its action does nothing.
    /// </summary>
    public class Empty : State
    {
        public Empty(IStateMachine stateMachine) : base(stateMachine)
        {
        }

        public override void StateAction()
        {
        }
    }
}
