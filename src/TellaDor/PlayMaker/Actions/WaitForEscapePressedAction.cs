using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public class WaitForEscapePressedAction : FsmStateAction
	{
		[UIHint(UIHint.FsmEvent)]
		public FsmEvent EscapeEndEvent;

		public const int EscapeInputAction = 101;

		[Inject]
		private IInputService _inputService;

		[Inject]
		private IContextService contextService;

		public override void OnEnter()
		{
			base.OnEnter();
			// The handler removes itself on the first press, so only one escape is handled per
			// entry; leaving the state first also removes it.
			_inputService.SubscribeButtonPressed(OnEscapePressed, EscapeInputAction);
		}

		private void OnEscapePressed(InputEventData eventData)
		{
			_inputService.UnsubscribeButtonPressed(OnEscapePressed, EscapeInputAction);
			Fsm.Event(EscapeEndEvent);
			Finish();
		}

		public override void OnExit()
		{
			_inputService.UnsubscribeButtonPressed(OnEscapePressed, EscapeInputAction);
			base.OnExit();
		}
	}
}
