/*
 * Holds one current State object, builds a new one through the IOC container on each SetState,
 * raises StateChanged after each switch, and forwards ProvideStateAction to whatever state is
 * current.
 */
using System;
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    public class StateMachine : IStateMachine
    {
        private State _currentState;

        public StateMachine()
        {
            // Starting in Empty keeps _currentState non-null; no handler can be attached yet at
            // this point.
            SetState<Empty>();
        }

        public EventHandler StateChanged { get; set; }

        public void SetState<T>() where T : State
        {
            // The machine passes itself as the new state's constructor argument.
            _currentState = IocCore.Instance.Resolve<T>(new object[] {this});
            StateChanged?.Invoke(this, new EventArgs());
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
