/*
 * PlayMaker action that asks the injected orchestrator to end the exercise when its state is
 * entered. It finishes only after that call. With no orchestrator, or one that is not ready, it
 * neither invokes anything nor finishes.
 */
namespace TellaDor.PlayMaker.Actions
{
	using HutongGames.PlayMaker;
	using UnityEngine;
	using Zenject;
    using TellaDor.Services;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

	[ActionCategory("Statistics")]
	[Tooltip("Set true FsmBool when a Collision occurs")]
	public class OnExerciseEnd : FsmStateAction
	{
		private IOrchestrator orchestrator;

        [Inject]
        public void PostInject(IOrchestrator orchestrator)
        {
            this.orchestrator = orchestrator;
        }

        public override void OnEnter()
	    {
		    if (ObjectUtil.IsNotNull(orchestrator) && orchestrator.OrchestratorReady)
		    {
			    orchestrator.InvokeEndExercise();
			    Finish();
		    }
	    }
    }
}
