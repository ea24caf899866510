/*
 * Ends an exercise by telling the network session it is leaving, then finalizing the orchestrator
 * in the scene. In instructor mode it sends END_GAME. In simulation mode it sends PI_GOODBYE and
 * listens for an acknowledgement signal and a closed-session signal. A coroutine waits 5 seconds
 * for the acknowledgement and, once it has one, 10 more seconds for the closing. If a wait runs
 * out first, it finalizes anyway; the closing signal stops the coroutine and finalizes
 * immediately.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.Log;
using TellaDor.Services;
using Zenject;

using TellaDor.SimulatorModes;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR Orchestrator")]
	public class OrchestratorFinalizeExerciseAction : OrchestratorFsmStateAction
	{
		private const float WaitDelay = 5f;
		
		readonly string logTag = typeof(OrchestratorFinalizeExerciseAction).ToString();

		[Inject]
		ISimulatorModes simulatorMode;

		[Inject]
		INetworkMessageService netMessageService;

		[Inject]
		SignalBus _signalBus;
		
		/// <summary>
		/// Set by the acknowledgement signal and read by the coroutine after its first wait.
		/// </summary>
		bool ackReceived;
		bool piFinished;

		private Coroutine gameEndCoroutine;
		
		public override void OnEnter()
		{
			base.OnEnter();

			try
			{
				gameEndCoroutine = StartCoroutine(InitGameEnd());
			}
			catch (System.Exception ex)
			{
				Debug.LogException(ex);
				Debug.LogError(logTag + ex.Message);
			}			
		}

		IEnumerator InitGameEnd()
		{
			ackReceived = false;
			
			if (simulatorMode.IsInstructorMode())
			{
				netMessageService.ClientSendMessageToServer(NetMessageType.END_GAME);
			}
			if (simulatorMode.IsSimulationMode())
			{
				_signalBus.Subscribe<PILeavingNetSessionSignal>(OnPIAck);
				_signalBus.Subscribe<PIClosedNetSessionSignal>(OnPIFinished);

				netMessageService.ClientSendMessageToServer(NetMessageType.PI_GOODBYE);
			}

			yield return new WaitForSeconds(WaitDelay);
			
			if (!ackReceived)
			{
				FinishOrchestrator();
			}
			else
			{
				yield return new WaitForSeconds(WaitDelay);
				yield return new WaitForSeconds(WaitDelay);

				if (!piFinished)
				{
					FinishOrchestrator();
				}
			}
		}

		private void OnPIAck()
		{
			ackReceived = true;
		}

		private void OnPIFinished()
		{
			piFinished = true;
			StopCoroutine(gameEndCoroutine);
			FinishOrchestrator();
		}
		
		private void FinishOrchestrator()
		{
			// The action finishes only when the orchestrator calls back, after leftover network
			// messages have been unregistered.
			orchestrator.InvokeFinalizeInScene(OnOrchestratorFinalized);
		}
		
		private void OnOrchestratorFinalized()
		{
			netMessageService.UnregisterRemainingMessages();

			Finish();
		}
		
		public override void OnExit()
		{
			base.OnExit();
			
			// The signal subscriptions were made only in simulation mode, so they are removed only
			// then.
			if (simulatorMode.IsSimulationMode())
			{
				_signalBus.Unsubscribe<PILeavingNetSessionSignal>(OnPIAck);
				_signalBus.Unsubscribe<PIClosedNetSessionSignal>(OnPIFinished);
			}
		}
	}
}
