/*
 * Event-driven state machine where each state maps events to next states, and an event with no
 * mapping leaves the machine where it is. SimpleStateMachine's constructor calls both abstract
 * setup hooks, so overrides run before any subclass constructor body. WrapperStateMachine leaves
 * the hooks empty and is filled afterwards through AddState and SetCurrentState, with each state
 * carrying a value that is exposed as CurrentValue.
 */
using System;
using System.Collections.Generic;

namespace VehicleDynamics
{
    public abstract class SimpleStateMachine<TEvent, TState> where TState : State<TEvent, TState>
    {
        protected TState current;
        protected List<TState> states;
        protected abstract void CreateStatesAndTransitions();
        protected abstract void SetInitialCurrentState();

        protected SimpleStateMachine()
        {
            this.states = new List<TState>();
            this.current = default(TState);

            CreateStatesAndTransitions();
            SetInitialCurrentState();
        }

        public void NextState(TEvent e)
        {
            // Requires a current state: on a WrapperStateMachine, current stays null until
            // SetCurrentState runs.
            current = current.HandleEvent(e);
        }
        public int StateCount => states.Count;

        public void Dispose()
        {
            // Clears the transitions of every registered state, then drops the list and the
            // current state.
            for (int i = 0; i < StateCount; i++)
                states[i].Dispose();
            states.Clear();
            states = null;
            current = default(TState);
        }
    }

    public abstract class State<TEvent, TState> where TState : State<TEvent, TState>
    {
        private Dictionary<TEvent, TState> transitions;

        protected State()
        {
            transitions = new Dictionary<TEvent, TState>();
        }

        public void AddTransition(TEvent e, TState s)
        {
            // Each event may map to only one target per state; a second AddTransition for the same
            // event throws instead of overwriting.
            if (transitions.ContainsKey(e))
                throw new InvalidOperationException("Transition already defined");

            transitions[e] = s;
        }

        public TState HandleEvent(TEvent e)
        {
            if (transitions.TryGetValue(e, out var s))
                return s;

            // For an event with no mapping, the state returns itself, so the machine stays in
            // place.
            return (TState)this;
        }

        public void Dispose()
        {
            transitions.Clear();
            transitions = null;
        }
    }

    public class WrapperStateMachine<TWrapper, TEvent> : SimpleStateMachine<TEvent, WrapperState<TWrapper, TEvent>>
    {
        public TWrapper CurrentValue => current.value;

        protected override void CreateStatesAndTransitions()
        {

        }

        protected override void SetInitialCurrentState()
        {

        }

        public void AddState(WrapperState<TWrapper, TEvent> newState)
        {
            states.Add(newState);
        }
        public void SetCurrentState(WrapperState<TWrapper, TEvent> newState)
        {
            current = newState;
        }
    }


    public class WrapperState<TWrapper, TEvent> : State<TEvent, WrapperState<TWrapper, TEvent>>
    {
        public TWrapper value;

        public WrapperState(TWrapper v)
        {
            value = v;
        }
    }
}
