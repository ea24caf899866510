/*
 * Declares a participant that subscribes to an orchestrator and exposes a scene initialization
 * step.
 */
namespace TellaDor.Services
{
	public interface IInitializeInScene
	{
		void SubscribeToFlow(IOrchestrator orchestrator);
		void InitializeInScene();
	}
}
