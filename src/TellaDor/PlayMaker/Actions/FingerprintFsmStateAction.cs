/*
 * Base for fingerprint actions: it supplies the injected fingerprint service and runs the
 * subclass's ExecuteFingerprintOperation each time the state is entered.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public abstract class FingerprintFsmStateAction : FsmStateAction
	{
		[Inject]
		protected IFingerprintService FingerprintService;

		public abstract void ExecuteFingerprintOperation();

		public override void OnEnter()
		{
			base.OnEnter();
			ExecuteFingerprintOperation();
		}
	}
}
