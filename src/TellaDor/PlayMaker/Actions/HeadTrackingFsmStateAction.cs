/*
 * Base for head-tracking actions: it provides the injected head-tracking service and calls the
 * subclass's ExecuteHeadTrackingOperation on every state entry.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public abstract class HeadTrackingFsmStateAction : FsmStateAction
	{
		[Inject]
		protected IHeadTrackingService HeadTrackingService;

		public abstract void ExecuteHeadTrackingOperation();

		public override void OnEnter()
		{
			base.OnEnter();
			ExecuteHeadTrackingOperation();
		}
	}
}
