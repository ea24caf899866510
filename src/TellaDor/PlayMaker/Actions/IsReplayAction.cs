/*
 * PlayMaker action that fires IsReplayEvent when the injected simulator mode reports replay and
 * IsNotReplayEvent in every other mode. The if/else means exactly one event fires before the
 * action finishes.
 */
namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;
    using Zenject;
    using TellaDor.SimulatorModes;

    [ActionCategory("SMK Configuration")]
    public class IsReplayAction : FsmStateAction
    {
        
        [Inject] private ISimulatorModes simMode;
        public FsmEvent IsReplayEvent;

        public FsmEvent IsNotReplayEvent;

        public override void OnEnter()
        {
            if (simMode.IsReplayMode())
            {
                Fsm.Event(IsReplayEvent);
            }
            else
            {
                Fsm.Event(IsNotReplayEvent);
            }

            Finish();
        }
    }
}
