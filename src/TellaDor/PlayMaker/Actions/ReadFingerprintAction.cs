/*
 * Starts a fingerprint read on entry and waits for ReadFingerprintDone. On success it copies the
 * service's three fingerprint strings into the FSM variables, finishes and sends EventSuccess. On
 * failure it only sends EventError and does not finish. The handler detaches itself on the first
 * result, and OnExit detaches it too, so leaving early stops the callback from reaching this
 * action.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Fingerprint")]
	public class ReadFingerprintAction : FingerprintFsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmEvent EventSuccess;

		[UIHint(UIHint.Variable)]
		public FsmEvent EventError;

		[UIHint(UIHint.Variable)]
		public FsmString FingerprintFIR;

		[UIHint(UIHint.Variable)]
		public FsmString Fingerprint64WSQ;

		[UIHint(UIHint.Variable)]
		public FsmString FingerprintBase64JPG;

		public override void ExecuteFingerprintOperation()
		{
			// Subscribed before the read starts, so a result reported during ReadFingerPrint
			// itself is still caught.
			FingerprintService.ReadFingerprintDone += OnFingerprintReaded;
			FingerprintService.ReadFingerPrint();
		}

		public override void OnExit()
		{
			FingerprintService.ReadFingerprintDone -= OnFingerprintReaded;
			base.OnExit();
		}

		private void OnFingerprintReaded(bool success)
		{
			FingerprintService.ReadFingerprintDone -= OnFingerprintReaded;
			if (success)
			{
				Debug.Log("Fingerprint reading successful");
				Fingerprint64WSQ.Value = FingerprintService.WSQFingerprint;
				FingerprintFIR.Value = FingerprintService.SocratesFingerprint;
				FingerprintBase64JPG.Value = FingerprintService.ProSimuladorFingerprint;
				
				Finish();

				if (EventSuccess != null)
				{
					Fsm.Event(EventSuccess);
				}
				else Debug.Log("Fingerprint Success Event not defined");
			}
			else
			{
				Debug.LogError("Fingerprint Reading Failed");
				if (EventError != null)
					Fsm.Event(EventError);
				else Debug.LogError("Fingerprint Error Event not defined");
			}
			
		}
	}
}
