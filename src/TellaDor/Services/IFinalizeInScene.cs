/*
 * Declares a participant that subscribes to an orchestrator and exposes a scene finalization step.
 */
namespace TellaDor.Services
{
	public interface IFinalizeInScene
	{
		void SubscribeToFlow(IOrchestrator orchestrator);
		void FinalizeInScene();
	}
}
