/*
 * Spawns the scene objects through the network service, marks the client ready and reports
 * initialized. In the simulation list it comes after the vehicle assets are chosen and before
 * scene injection.
 */
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class NetInitializeSecondStepPlugin : BaseOrchestratorPlugin, INetInitializeSecondStepPlugin
    {
        [Inject] private INetworkService netService;

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);
            netService.SpawnSceneObjects();
            netService.SetClientReady();
            Initialized();
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
