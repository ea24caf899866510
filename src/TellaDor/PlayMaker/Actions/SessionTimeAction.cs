/*
 * Starts the session timer on entry and finishes immediately; the session is finalized only when
 * the state is exited.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public class SessionTimeAction : FsmStateAction
	{
		[Inject]
		private SessionTimeManager _sessionTimeManager;

		public override void OnEnter()
		{
			base.OnEnter();
			_sessionTimeManager.InitializeSession();
			Finish();
		}

		public override void OnExit()
		{
			base.OnExit();
			_sessionTimeManager.FinalizeSession();
		}
	}
}
