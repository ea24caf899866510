/*
 * Runs the SMKsessionBatch final batch when the state is entered, then finishes immediately.
 */
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions

{

	[ActionCategory("JALTALOR SimFleet")]
	public class RestartSimulatorAction : FsmStateAction
	{
		public override void OnEnter()
		{
			base.OnEnter();
			SMKsessionBatch.RunFinalBatch();
			Finish();
		}
	}
}
