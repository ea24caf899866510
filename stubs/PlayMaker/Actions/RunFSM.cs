// Stand-in for PlayMaker's RunFSM action: runs a sub-FSM while its state is active and finishes when the sub-FSM does.
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.StateMachine)]
    public class RunFSM : FsmStateAction
    {
        public Fsm runFsm;

        public override void Reset() { runFsm = null; }

        public override void OnEnter()
        {
            if (runFsm == null) { Finish(); return; }
            runFsm.Owner = Fsm.Owner;
            runFsm.Start();
            if (runFsm.Finished) Finish();
        }

        public override void OnUpdate() { runFsm.Update(); if (runFsm.Finished) Finish(); }
        public override void OnFixedUpdate() { runFsm.FixedUpdate(); }
        public override void OnLateUpdate() { runFsm.LateUpdate(); }
        public override void OnExit() { if (runFsm != null && !runFsm.Finished) runFsm.Stop(); }
    }
}
