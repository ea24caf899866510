/*
 * PlayMaker action that branches on the injected simulator mode: instructor mode fires IsPIEvent
 * and simulation mode fires IsNotPiEvent. The two checks are separate, so a mode matching neither
 * fires no event, and the action finishes either way.
 */
namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;
    using TellaDor.SimulatorModes;
    using Zenject;

    [ActionCategory("SMK Configuration")]
    public class IsPIAction : FsmStateAction
    {
        [Inject] private ISimulatorModes mode;

        public FsmEvent IsPIEvent;

        public FsmEvent IsNotPiEvent;

        public override void OnEnter()
        {
            if (mode.IsInstructorMode())
            {
                Fsm.Event(IsPIEvent);
            }
            
            if (mode.IsSimulationMode())
            {
                Fsm.Event(IsNotPiEvent);
            }
            

            Finish();
        }

    }
}
