/*
 * Declares the coordinator that participants join through the Subscribe calls. It reports load
 * start, progress and completion, signals Ready, and triggers scene finalization with a completion
 * callback, exercise end and reboot.
 */
using System;
using Zenject;

namespace TellaDor.Services
{
	public interface IOrchestrator
	{
		bool OrchestratorReady { get; }

		event LoadStart OnLoadStart;
		event LoadProgress OnLoadProgress;
		event LoadComplete OnLoadComplete;

		void Init();
		void InvokeFinalizeInScene(System.Action onFinish);
		void InvokeEndExercise();
		void InvokeReboot();
		event Action<IOrchestrator> Ready;

		void SubscribeInitializeInScene(IInitializeInScene initializeInScene);
		void SubscribeFinalizeInExercise(IFinalizeInExercise finalizeInExercise);
		void SubscribeFinalizeInScene(IFinalizeInScene finalizeInScene);
	}
}
