/*
 * Base for named states holding their state machine; subclasses supply the work in StateAction.
 */
namespace BRIBERIO.Abstract
{
    public abstract class State
    {
        protected readonly IStateMachine _stateMachine;

        public string StateName { get; set; }

        public State(IStateMachine stateMachine)
        {
            _stateMachine = stateMachine;
        }

        public abstract void StateAction();
    }
}
