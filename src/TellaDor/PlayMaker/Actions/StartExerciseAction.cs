/*
 * Sends startExerciseEvent and finishes once the orchestrator is ready: at once if it already is,
 * otherwise from its OnLoadComplete event.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public class StartExerciseAction : FsmStateAction
	{
		[Inject]
		private IOrchestrator _orchestrator;

		[Tooltip("The event to send when a exercise was started")]
		public FsmEvent startExerciseEvent;

		/// <summary>
		/// Records whether OnEnter attached the handler, so OnExit only detaches what it attached;
		/// it is reset on every exit.
		/// </summary>
		private bool _subscribed = false;

		public override void OnEnter()
		{
			base.OnEnter();

			if (_orchestrator.OrchestratorReady)
			{
				StartExercise();
				return;
			}

			_subscribed = true;
			_orchestrator.OnLoadComplete += OnLoadComplete;
		}

		private void OnLoadComplete()
		{
			StartExercise();
		}

		private void StartExercise()
		{
			Fsm.Event(startExerciseEvent);
			Finish();
		}


		public override void OnExit()
		{
			base.OnExit();

			if (ObjectUtil.IsNotNull(_orchestrator) && _subscribed)
			{
				_orchestrator.OnLoadComplete -= OnLoadComplete;
			}

			_subscribed = false;
		}
	}
}
