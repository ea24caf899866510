// Stand-in for PlayMaker's FSM runtime: states of actions, events and transitions, run by the PlayMakerFSM component's frame messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();
        public string Name { get; }
        public bool IsGlobal { get; set; }
        public FsmEvent(string name) { Name = name ?? ""; }
        public static FsmEvent Finished => GetFsmEvent("FINISHED");
        public static FsmEvent GetFsmEvent(string name)
        {
            if (name == null) return null;
            lock (events) { FsmEvent e; if (!events.TryGetValue(name, out e)) events[name] = e = new FsmEvent(name); return e; }
        }
        public static bool IsNullOrEmpty(FsmEvent fsmEvent) { return fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name); }
        public override string ToString() { return Name; }
    }

    [Serializable]
    public class FsmTransition
    {
        public FsmEvent FsmEvent { get; set; }
        public string EventName { get { return FsmEvent?.Name ?? ""; } set { FsmEvent = FsmEvent.GetFsmEvent(value); } }
        public string ToState { get; set; }
        public FsmState ToFsmState { get; set; }
    }

    /// <summary>
    /// Only UseOwner is defined here, unlike PlayMaker, which also offers SpecifyGameObject, so
    /// GetOwnerDefaultTarget gives the owner's GameObject unless another value is cast in.
    /// </summary>
    public enum OwnerDefaultOption { UseOwner }

    [Serializable]
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; } = new FsmGameObject();
        public FsmOwnerDefault() { }
    }

    [Serializable]
    public class FsmEventTarget
    {
        public enum EventTarget { Self, GameObject, GameObjectFSM, FSMComponent, BroadcastAll }
        public EventTarget target;
        public FsmBool excludeSelf = false;
        public FsmOwnerDefault gameObject = new FsmOwnerDefault();
        public FsmString fsmName = "";
        public FsmBool sendToChildren = false;
        public PlayMakerFSM fsmComponent;
    }

    public static class FsmTime
    {
        public static float RealtimeSinceStartup => Time.realtimeSinceStartup;
    }

    [Serializable]
    public class FsmState
    {
        private readonly List<FsmStateAction> actions = new List<FsmStateAction>();
        private readonly List<FsmTransition> transitions = new List<FsmTransition>();
        public string Name { get; set; }
        public Fsm Fsm { get; internal set; }
        public bool Active { get; internal set; }
        public bool Finished { get; internal set; }
        public FsmStateAction[] Actions { get { return actions.ToArray(); } set { actions.Clear(); foreach (var a in value ?? new FsmStateAction[0]) AddAction(a); } }

        public FsmState(Fsm fsm, string name) { Fsm = fsm; Name = name; }

        public void AddAction(FsmStateAction action)
        {
            actions.Add(action);
            if (Fsm != null && Fsm.Initialized) action.InitAction(this);
        }

        public FsmTransition AddTransition(string eventName, string toState)
        {
            var t = new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(eventName), ToState = toState };
            transitions.Add(t);
            return t;
        }

        internal FsmTransition FindTransition(FsmEvent fsmEvent) { return transitions.FirstOrDefault(t => t.EventName == fsmEvent.Name); }

        internal void Enter(int epoch)
        {
            Active = true;
            Finished = false;
            foreach (var a in actions) { a.Finished = false; a.Active = a.Enabled; a.Entered = false; }
            foreach (var a in actions.ToArray())
            {
                if (!a.Enabled) continue;
                a.Entered = true;
                a.OnEnter();
                if (Fsm.Epoch != epoch) return;
            }
            Fsm.CheckFinished(this, epoch);
        }

        internal void Tick(int kind, int epoch)
        {
            foreach (var a in actions.ToArray())
            {
                if (!a.Active || a.Finished) continue;
                if (kind == 0) a.OnUpdate(); else if (kind == 1) a.OnFixedUpdate(); else a.OnLateUpdate();
                if (Fsm.Epoch != epoch) return;
            }
            Fsm.CheckFinished(this, epoch);
        }

        internal void Exit()
        {
            foreach (var a in actions.ToArray())
            {
                if (a.Entered) a.OnExit();
                a.Active = false;
                a.Entered = false;
            }
            Active = false;
        }

        internal bool AllFinished() { return actions.All(a => !a.Active || a.Finished || !a.BlocksFinish); }
    }

    [Serializable]
    public class Fsm
    {
        private const int MaxLoops = 1000;
        private readonly List<FsmState> states = new List<FsmState>();
        private readonly List<FsmTransition> globalTransitions = new List<FsmTransition>();
        private int depth;
        private string startState;

        public string Name { get; set; } = "FSM";
        public MonoBehaviour Owner { get; set; }
        public GameObject GameObject => Owner == null ? null : Owner.gameObject;
        public FsmVariables Variables { get; set; } = new FsmVariables();
        public FsmState[] States { get { return states.ToArray(); } set { states.Clear(); if (value != null) foreach (var s in value) AddState(s); } }
        public string StartState { get { return startState ?? (states.Count > 0 ? states[0].Name : null); } set { startState = value; } }
        public FsmState ActiveState { get; private set; }
        public string ActiveStateName => ActiveState == null ? "" : ActiveState.Name;
        public FsmState PreviousActiveState { get; private set; }
        public FsmTransition LastTransition { get; private set; }
        public bool Initialized { get; private set; }
        public bool Started { get; private set; }
        public bool Finished { get; private set; }
        public bool HandleLateUpdate { get; set; }
        public bool HandleFixedUpdate { get; set; }
        public bool RestartOnEnable { get; set; } = true;
        internal int Epoch { get; private set; }

        public Fsm() { }

        public FsmState GetState(string name) { return states.FirstOrDefault(s => s.Name == name); }

        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            var state = new FsmState(this, name);
            AddState(state);
            foreach (var a in actions ?? new FsmStateAction[0]) state.AddAction(a);
            return state;
        }

        public FsmState AddState(FsmState state)
        {
            state.Fsm = this;
            states.Add(state);
            if (Initialized) foreach (var a in state.Actions) a.InitAction(state);
            return state;
        }

        public FsmTransition AddTransition(string fromState, string eventName, string toState)
        {
            var from = GetState(fromState);
            if (from == null) throw new ArgumentException("No state named " + fromState + " in FSM " + Name);
            return from.AddTransition(eventName, toState);
        }

        public FsmTransition AddGlobalTransition(string eventName, string toState)
        {
            var e = FsmEvent.GetFsmEvent(eventName);
            e.IsGlobal = true;
            var t = new FsmTransition { FsmEvent = e, ToState = toState };
            globalTransitions.Add(t);
            return t;
        }

        // Binds every action to its state and this FSM, then runs each action's OnPreprocess and Awake once.
        public void Init(MonoBehaviour owner)
        {
            if (owner != null) Owner = owner;
            if (Initialized) return;
            Initialized = true;
            foreach (var s in states) foreach (var a in s.Actions) a.InitAction(s);
        }

        public void Start()
        {
            Init(null);
            Started = true;
            Finished = false;
            var start = GetState(StartState);
            if (start != null) SwitchState(start, null);
        }

        public void Stop()
        {
            if (ActiveState != null) { var s = ActiveState; ActiveState = null; Epoch++; s.Exit(); }
            Finished = true;
        }

        // After Instantiate copied this FSM for a cloned owner: gives it its own action instances bound to its own variables.
        internal void Rebind(MonoBehaviour owner)
        {
            Owner = owner;
            Initialized = Started = Finished = false;
            ActiveState = null;
            foreach (var s in states) { s.Fsm = this; s.Active = false; s.Actions = s.Actions.Select(a => a.CloneFor(this)).ToArray(); }
        }

        public void Update() { Tick(0); }
        // As in PlayMaker, actions get OnFixedUpdate / OnLateUpdate only once something set HandleFixedUpdate / HandleLateUpdate.
        public void FixedUpdate() { if (HandleFixedUpdate) Tick(1); }
        public void LateUpdate() { if (HandleLateUpdate) Tick(2); }

        private void Tick(int kind)
        {
            if (ActiveState == null || Finished) return;
            ActiveState.Tick(kind, Epoch);
        }

        internal void CheckFinished(FsmState state, int epoch)
        {
            if (ActiveState != state || Epoch != epoch || state.Finished || !state.AllFinished()) return;
            state.Finished = true;
            Event(FsmEvent.Finished);
        }

        public void SetState(string stateName)
        {
            var s = GetState(stateName);
            if (s != null) SwitchState(s, null);
        }

        public void Event(string eventName) { Event(FsmEvent.GetFsmEvent(eventName)); }

        // A transition on the event (of the active state, else a global one) exits the active state and enters the next at once.
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || !Started || Finished) return;
            var t = ActiveState == null ? null : ActiveState.FindTransition(fsmEvent);
            if (t == null) t = globalTransitions.FirstOrDefault(g => g.EventName == fsmEvent.Name);
            if (t == null) return;
            var to = t.ToFsmState ?? GetState(t.ToState);
            if (to == null) return;
            SwitchState(to, t);
        }

        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self) { Event(fsmEvent); return; }
            bool excludeSelf = eventTarget.excludeSelf != null && eventTarget.excludeSelf.Value;
            IEnumerable<PlayMakerFSM> targets;
            switch (eventTarget.target)
            {
                case FsmEventTarget.EventTarget.FSMComponent:
                    targets = eventTarget.fsmComponent == null ? Enumerable.Empty<PlayMakerFSM>() : new[] { eventTarget.fsmComponent };
                    break;
                case FsmEventTarget.EventTarget.BroadcastAll:
                    targets = PlayMakerFSM.FsmList;
                    break;
                // sendToChildren is never read, so only FSMs on that very GameObject get the
                // event, unlike PlayMaker, which with sendToChildren set also sends to the FSMs of
                // its children.
                case FsmEventTarget.EventTarget.GameObject:
                case FsmEventTarget.EventTarget.GameObjectFSM:
                    var go = GetOwnerDefaultTarget(eventTarget.gameObject);
                    string fsmName = eventTarget.fsmName == null ? "" : eventTarget.fsmName.Value;
                    targets = PlayMakerFSM.FsmList.Where(f => f.gameObject == go && (eventTarget.target == FsmEventTarget.EventTarget.GameObject || f.FsmName == fsmName));
                    break;
                default:
                    Event(fsmEvent);
                    return;
            }
            foreach (var fsm in targets.ToList())
                if (!(excludeSelf && fsm.Fsm == this)) fsm.Fsm.Event(fsmEvent);
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null) return null;
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject?.Value;
        }

        private void SwitchState(FsmState to, FsmTransition transition)
        {
            if (depth + 1 > MaxLoops)
            {
                Debug.LogError("PlayMaker: loop count exceeded " + MaxLoops + " in FSM " + Name + " (state " + to.Name + ")");
                Stop();
                return;
            }
            var from = ActiveState;
            Epoch++;
            if (from != null) from.Exit();
            PreviousActiveState = from;
            LastTransition = transition;
            ActiveState = to;
            depth++;
            try { to.Enter(++Epoch); } finally { depth--; }
        }
    }
}
