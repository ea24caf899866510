/*
 * Branches on IsTeachingPlan: it sends ShowTeachingPlanScreen when true and ShowFreePracticeScreen
 * otherwise, then finishes straight away. The choice rests on that bool alone.
 */
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{
	public class SelectConfirmMenuAction : FsmStateAction
	{
		[Tooltip("The event to send when the exercise is free practice")]
		public FsmEvent ShowFreePracticeScreen;

		[Tooltip("The event to send when the exercise is teaching plan")]
		public FsmEvent ShowTeachingPlanScreen;

		[UIHint(UIHint.FsmBool)]
		public FsmBool IsTeachingPlan;


		public override void OnEnter()
		{
			base.OnEnter();
			Fsm.Event(IsTeachingPlan.Value ? ShowTeachingPlanScreen : ShowFreePracticeScreen);
			Finish();
		}
	}
}
