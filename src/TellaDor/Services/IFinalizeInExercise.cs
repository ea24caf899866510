/*
 * Declares a participant that subscribes to an orchestrator and exposes an exercise finalization
 * step.
 */
namespace TellaDor.Services
{
	public interface IFinalizeInExercise
	{
		void SubscribeToFlow(IOrchestrator orchestrator);
		void FinalizeInExercise();
	}
}
