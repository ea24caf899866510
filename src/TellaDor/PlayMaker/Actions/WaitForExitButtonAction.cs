/*
 * Waits, while its state is active, for an ExitGUIControlSignal on the signal bus, then sends
 * ButtonEvent and finishes. The subscription is made on entry and removed on exit.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public class WaitForExitButtonAction : FsmStateAction
	{
		[UIHint(UIHint.FsmEvent)]
		public FsmEvent ButtonEvent;

		[Inject]
		private readonly SignalBus _signalBus;

		public override void OnEnter()
		{
			base.OnEnter();
			_signalBus.Subscribe<ExitGUIControlSignal>(OnReplayClosing);
		}

		public override void OnExit()
		{
			base.OnExit();
			_signalBus.Unsubscribe<ExitGUIControlSignal>(OnReplayClosing);
		}

		private void OnReplayClosing()
		{
			Fsm.Event(ButtonEvent);
			Finish();
		}
	}
}
