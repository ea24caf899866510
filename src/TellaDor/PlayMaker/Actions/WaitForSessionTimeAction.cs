/*
 * Waits, while the state is active, for the session timer's completion event, then sends
 * TimeUpEvent and finishes. The handler is attached on entry and removed on exit.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public class WaitForSessionTimeAction : FsmStateAction
	{
		[UIHint(UIHint.FsmEvent)]
		public FsmEvent TimeUpEvent;

		[Inject]
		private SessionTimeManager _sessionTimeManager;

		public override void OnEnter()
		{
			base.OnEnter();
			_sessionTimeManager.OnSessionTimeCompleted += OnTimeUp;
		}

		public override void OnExit()
		{
			base.OnExit();
			_sessionTimeManager.OnSessionTimeCompleted -= OnTimeUp;
		}

		private void OnTimeUp()
		{
			Fsm.Event(TimeUpEvent);
			Finish();
		}
	}
}
