/*
 * Three orchestrator actions. Two wait for the orchestrator's load-complete event, then raise
 * StartExerciseEvent and finish. The third wraps the orchestrator in new screen data stored in an
 * FSM object variable. The waiting pair differ only in their class and log tag, and exceptions
 * from these steps are logged rather than thrown.
 */
using HutongGames.PlayMaker;
using TellaDor.Log;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR Orchestrator")]
	public class OrchestratorLoadExerciseAction : OrchestratorFsmStateAction
	{
		readonly string logTag = typeof(OrchestratorLoadExerciseAction).ToString();
		
		public FsmEvent StartExerciseEvent;

		public override void OnEnter()
		{
			base.OnEnter();
			
			try{
				orchestrator.OnLoadComplete += HandleOnLoadComplete;
			}catch (System.Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
				UnityEngine.Debug.LogError(logTag + ex.Message);
			}
		}
			
		void HandleOnLoadComplete()
		{
			// The handler removes itself, so one load completion raises the event once and a later
			// re-entry adds a fresh subscription.
			orchestrator.OnLoadComplete-= HandleOnLoadComplete;
			
			Fsm.Event(StartExerciseEvent);
			
			Finish();
		}
	}

	[ActionCategory("JALTALOR Orchestrator")]
	public class OrchestratorReadyAction : OrchestratorFsmStateAction
	{
		readonly string logTag = typeof(OrchestratorReadyAction).ToString();

		public FsmEvent StartExerciseEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			try
			{
				orchestrator.OnLoadComplete += HandleOnLoadComplete;
			}
			catch (System.Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
				UnityEngine.Debug.LogError(logTag + ex.Message);
			}
		}

		void HandleOnLoadComplete()
		{
			orchestrator.OnLoadComplete -= HandleOnLoadComplete;

			Fsm.Event(StartExerciseEvent);

			Finish();
		}
	}

	[ActionCategory("JALTALOR Orchestrator")]
	public class OrchestratorToScreenDataAction : OrchestratorFsmStateAction
	{
		readonly string logTag = typeof(OrchestratorToScreenDataAction).ToString();

		public FsmObject ScreenData;

		public override void OnEnter()
		{
			base.OnEnter();

			try
			{
				SceneOrchestratorScreenData orchestratorScreenData = UnityEngine.ScriptableObject.CreateInstance<SceneOrchestratorScreenData>();

				orchestratorScreenData.SceneOrchestrator = orchestrator;
				ScreenData.Value = orchestratorScreenData;
			}
			catch (System.Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
				UnityEngine.Debug.LogError(logTag + ex.Message);
			}
			
			// Finish runs even when creating or storing the screen data failed, so the action
			// completes either way.
			Finish();
		}
	}
}
