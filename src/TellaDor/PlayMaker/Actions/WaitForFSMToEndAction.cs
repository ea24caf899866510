/*
 * Waits for the first of several ways an exercise can end and turns it into an FSM event. The
 * exercise timer's completion and the training manager's OnExerciseEnded both send TimeEndEvent.
 * The escape button, input action 101, and a SimClosingNetSessionSignal both send EscapeEndEvent.
 * Every source is attached on entry and detached on exit.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public class WaitForFSMToEndAction : FsmStateAction
	{
		[UIHint(UIHint.FsmEvent)]
		public FsmEvent TimeEndEvent;

		[UIHint(UIHint.FsmEvent)]
		public FsmEvent EscapeEndEvent;



		public const int EscapeInputAction = 101;

		[Inject]
		private IInputService _inputService;

		[Inject]
		private ITrainingManagerSceneService _tmService;

		[Inject]
		private ExerciseTimeManager _exerciseTimeManager;

		[Inject]
		private readonly SignalBus _signalBus;

		public override void OnEnter()
		{
			base.OnEnter();

			_inputService.SubscribeButtonPressed(OnEscapePressed, EscapeInputAction);

			_exerciseTimeManager.OnExerciseCompleted += OnTimeUp;
			_tmService.OnExerciseEnded += OnTimeUp;
			_signalBus.Subscribe<SimClosingNetSessionSignal>(OnSimClosing);
		}

		public override void OnExit()
		{
			base.OnExit();

			_inputService.UnsubscribeButtonPressed(OnEscapePressed, EscapeInputAction);
			_signalBus.Unsubscribe<SimClosingNetSessionSignal>(OnSimClosing);

			_exerciseTimeManager.OnExerciseCompleted -= OnTimeUp;
			_tmService.OnExerciseEnded -= OnTimeUp;
		}

		private void OnTimeUp()
		{
			Fsm.Event(TimeEndEvent);
			Finish();
		}

		private void OnEscapePressed(InputEventData eventData)
		{
			// Only the escape handler is detached here; the other sources stay attached until
			// OnExit.
			_inputService.UnsubscribeButtonPressed(OnEscapePressed, EscapeInputAction);
			Fsm.Event(EscapeEndEvent);
			Finish();
		}

		private void OnSimClosing()
		{
			Fsm.Event(EscapeEndEvent);
			Finish();
		}
	}
}
