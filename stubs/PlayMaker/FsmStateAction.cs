// Stand-in for PlayMaker's FsmStateAction (the base of every FSM action) and the PlayMakerFSM component that runs an Fsm.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; set; }
        public FsmState State { get; set; }
        public GameObject Owner => Fsm == null ? null : Fsm.GameObject;
        public bool Enabled { get; set; } = true;
        public bool Active { get; internal set; }
        public bool Finished { get; internal set; }
        public bool Entered { get; internal set; }
        public bool BlocksFinish { get; set; } = true;

        internal void InitAction(FsmState state)
        {
            State = state;
            Fsm = state.Fsm;
            Init(state);
            OnPreprocess();
            Awake();
        }

        public virtual void Init(FsmState state) { }
        public virtual void Reset() { }
        public virtual void OnPreprocess() { }
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnExit() { }
        public virtual void OnGUI() { }
        public virtual string ErrorCheck() { return ""; }

        public void Finish()
        {
            Active = false;
            Finished = true;
        }
        public Coroutine StartCoroutine(IEnumerator routine) { return Fsm?.Owner == null ? null : Fsm.Owner.StartCoroutine(routine); }
        public void StopCoroutine(Coroutine routine) { Fsm?.Owner?.StopCoroutine(routine); }

        // A copy of this action for another FSM: its FSM variables point at that FSM's variables of the same name (a global
        // one stays shared), other values are copied.
        internal FsmStateAction CloneFor(Fsm fsm)
        {
            var copy = (FsmStateAction)MemberwiseClone();
            copy.Fsm = fsm;
            copy.Active = copy.Finished = copy.Entered = false;
            for (var t = GetType(); t != typeof(FsmStateAction); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(this) as NamedVariable;
                    if (v == null || FsmVariables.GlobalVariables.GetVariable(v.Name) == v) continue;
                    var own = v.UseVariable && fsm.Variables.Contains(v.Name) ? fsm.Variables.GetVariable(v.Name) : null;
                    f.SetValue(copy, own != null && own.GetType() == v.GetType() ? own : v.Clone());
                }
            return copy;
        }
    }
}

// PlayMaker's component stands in the global namespace.
public class PlayMakerFSM : MonoBehaviour, ISerializationCallbackReceiver
{
    private static readonly List<PlayMakerFSM> fsmList = new List<PlayMakerFSM>();
    static PlayMakerFSM() { FrameLoop.OnReset += () => fsmList.Clear(); }
    public static List<PlayMakerFSM> FsmList => fsmList.ToList();

    private Fsm fsm;
    public Fsm Fsm { get { return fsm ?? (fsm = new Fsm { Owner = this }); } set { fsm = value; } }
    public string FsmName { get { return Fsm.Name; } set { Fsm.Name = value; } }
    public FsmVariables FsmVariables => Fsm.Variables;
    public string ActiveStateName => Fsm.ActiveStateName;

    public void OnBeforeSerialize() { }
    // Instantiate copied the FSM of the original: give the copy its own actions.
    public void OnAfterDeserialize() { fsm?.Rebind(this); }

    public void SendEvent(string eventName) { Fsm.Event(FsmEvent.GetFsmEvent(eventName)); }
    public void SetState(string stateName) { Fsm.SetState(stateName); }

    public void Awake()
    {
        if (!fsmList.Contains(this)) fsmList.Add(this);
        Fsm.Init(this);
    }

    public void OnEnable()
    {
        if (!fsmList.Contains(this)) fsmList.Add(this);
        if (Fsm.Started && Fsm.RestartOnEnable && Fsm.ActiveState == null) Fsm.Start();
    }

    public void Start()
    {
        Fsm.Init(this);
        if (!Fsm.Started) Fsm.Start();
    }

    public void Update() { Fsm.Update(); }
    public void FixedUpdate() { Fsm.FixedUpdate(); }
    public void LateUpdate() { Fsm.LateUpdate(); }

    public void OnDisable()
    {
        if (Fsm.RestartOnEnable && Fsm.Started) Fsm.Stop();
    }

    public void OnDestroy()
    {
        fsmList.Remove(this);
        Fsm.Stop();
    }
}
