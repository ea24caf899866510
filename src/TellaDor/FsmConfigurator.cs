/*
 * Starts the simulator's PlayMaker state machines once services are ready. When Zenject injects
 * its dependencies, it builds the FSMs, creating the login FSM only in simulation mode. If the
 * orchestrator is already initialized, it sends the start event to every FSM component right away.
 * Otherwise it subscribes to the completion and failure events and starts initialization after a
 * 0.1-second delay; a failure is only logged.
 */
namespace TellaDor {
	using System.Collections;
	using TellaDor.Services;
	using Zenject;
	using TellaDor.SimulatorModes;
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public class FsmConfigurator: MonoBehaviour {

		public string InitialFsmEventName = "StartSimulator";

		private GlobalOrchestratorFromList _globalOrchestrator;
		private FsmFactory _fsmFactory;
		private ISimulatorModes _simModes;
		private bool _LoadFailed;

		[Inject]
		void Resolve(GlobalOrchestratorFromList orchestrator, FsmFactory fsmFactory, ISimulatorModes simModes) {
			_globalOrchestrator = orchestrator;
			_fsmFactory = fsmFactory;
			_simModes = simModes;
			CreateFSMs ();

			if (_globalOrchestrator.AreServiceInitialized) {
				StartFSMSimulator (_fsmFactory.GetSimulatorFsm ());
			} else {
				// Handlers are attached before the coroutine calls Initialize, so a completion
				// raised during Initialize is not missed.
				_globalOrchestrator.OnInitializationComplete += HandleOnInitializationComplete;
				_globalOrchestrator.OnLoadFailed += HandleOnLoadFailed;
				StartCoroutine (GlobalOrchestratorInitialize ());
			}

		}

		IEnumerator GlobalOrchestratorInitialize() {
			yield return new WaitForSeconds (0.1f);
			_globalOrchestrator.Initialize ();
		}

		private void HandleOnInitializationComplete ()
		{
			// Unsubscribes first so that a later completion does not send the start event a second
			// time.
			_globalOrchestrator.OnInitializationComplete -= HandleOnInitializationComplete;
			StartFSMSimulator (_fsmFactory.GetSimulatorFsm ());
		}

		private void HandleOnLoadFailed (int errorGroup, int errorCode, string reason)
		{
			Debug.LogError (reason);
		}

		private void CreateFSMs() {

			_fsmFactory.CreateAndInjectSimulatorFsm ();

			if (_simModes.IsSimulationMode()) {
				_fsmFactory.CreateAndInjectLoginFsm ();
			}
		}

		private void StartFSMSimulator(GameObject fsmSimulator) {
			PlayMakerFSM[] fsms = fsmSimulator.GetComponents<PlayMakerFSM> ();
			foreach (PlayMakerFSM fsm in fsms) {
				fsm.SendEvent (InitialFsmEventName);
			}
		}
	}
}
