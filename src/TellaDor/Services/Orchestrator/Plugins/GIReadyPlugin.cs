/*
 * Holds the loading sequence until DynamicGI.isConverged is true, polling it every 0.1 seconds,
 * and only then reports the step initialized.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class GIReadyPlugin : BaseOrchestratorPlugin, IGIReadyPlugin
    {
        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);
            coroutineService.StartCoroutine(this, WaitUntilGIIsReady());
        }

        private IEnumerator<float> WaitUntilGIIsReady()
        {
            // If global illumination never converges, the step never finishes.
            while (!DynamicGI.isConverged)
                yield return CoroutineUtils.WaitForSeconds(0.1f);

            Initialized();
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
