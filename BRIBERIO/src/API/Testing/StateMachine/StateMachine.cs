using System;
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;

namespace BRIBERIO.API.Testing.StateMachine
{
    /// <summary>
    /// Holds one current state at a time. The constructor enters Empty, so CheckState and
    /// ProvideStateAction have a state from the start.
    /// </summary>
    public class StateMachine : IStateMachine
    {
        State _currentState;

        public StateMachine()
        {
            SetState<Empty>();
        }

        public EventHandler StateChanged { get; set; }

        public void SetState<T>() where T : State
        {
            // The machine passes itself to the resolver, so the new state can call back into
            // SetState.
            T newState = IocCore.Instance.Resolve<T>(this);

            _currentState = newState;
            // Subscribers are told after the swap, so a handler that calls CheckState sees the new
            // state.
            if (StateChanged != null) {
                StateChanged(this, new EventArgs());
            }
        }

        public void ProvideStateAction()
        {
            _currentState.StateAction();
        }

        public State CheckState()
        {
            return _currentState;
        }


    }
}
