/*
 * Component that forwards each ErrorGUIControlSignal from the signal bus to the PlayMakerFSM on
 * its GameObject as the gPIError event. It subscribes when injected and unsubscribes when
 * destroyed.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public class PIError : MonoBehaviour
	{
		private PlayMakerFSM fsm;
		private SignalBus _signalBus;

		private const string piError = "gPIError";

		[Inject]
		private void Initialize(SignalBus signalBus)
		{
			_signalBus = signalBus;
			_signalBus.Subscribe<ErrorGUIControlSignal>(OnError);
		}


		void Awake()
		{
			fsm = GetComponent<PlayMakerFSM>();
		}

		private void OnDestroy()
		{
			_signalBus.Unsubscribe<ErrorGUIControlSignal>(OnError);
		}

		private void OnError(ErrorGUIControlSignal args)
		{
			fsm.SendEvent(piError);
		}
	}
}
