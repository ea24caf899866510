/*
 * Finds every active NetAuthorityBehaviour and calls its Start method directly, then reports
 * initialized. The simulation and debug lists place this step after the scene services have
 * loaded.
 */
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class NetInitializeThirdStepPlugin : BaseOrchestratorPlugin, INetInitializeThirdStepPlugin
    {
        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);

            var netAuthorityBehaviours = Object.FindObjectsOfType<NetAuthorityBehaviour>();

            foreach (var authorityBehaviour in netAuthorityBehaviours)
            {
                authorityBehaviour.Start();
            }

            Initialized();
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
