/*
 * Ties the exercise timer to the state's lifetime: entering starts the exercise and leaving
 * finalizes it. The action never calls Finish itself.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public class ExerciseTimeAction : FsmStateAction
	{
		[Inject]
		private ExerciseTimeManager _exerciseTimeManager;

		public override void OnEnter()
		{
			base.OnEnter();
			_exerciseTimeManager.InitializeExercise();
		}

		public override void OnExit()
		{
			base.OnExit();
			_exerciseTimeManager.FinalizeExercise();
		}
	}
}
