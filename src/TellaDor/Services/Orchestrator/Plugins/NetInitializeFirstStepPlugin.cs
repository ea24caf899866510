/*
 * Waits, checking once per frame, until the network service reports a connection. It then sends
 * SCENE_OBJECTS_REQUEST to the server, waits one more second and finishes. In the simulation
 * configuration this step runs before the exercise configuration is read.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class NetInitializeFirstStepPlugin : BaseOrchestratorPlugin, INetInitializeFirstStepPlugin
    {
        [Inject] private INetworkService netService;
        [Inject] private INetworkMessageService netMessageService;
        
        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);
            coroutineService.StartCoroutine(this, WaitUntilConnected());
        }

        private IEnumerator<float> WaitUntilConnected()
        {
            while (!netService.IsConnected())
            {
                yield return CoroutineUtils.WaitForTheNextFrame();
            }

            netMessageService.ClientSendMessageToServer(NetMessageType.SCENE_OBJECTS_REQUEST);

            //This wait is necesary for update the transforms of the scene objects
            yield return CoroutineUtils.WaitForSeconds(1);
            
            Finish();
        }

        /// <summary>
        /// Stops every coroutine started for this plugin before signalling, so nothing keeps
        /// running for it after the step completes.
        /// </summary>
        private void Finish()
        {
            coroutineService.StopAllCoroutines(this);
            Initialized();
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
