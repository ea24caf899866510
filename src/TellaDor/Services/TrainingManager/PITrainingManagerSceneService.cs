/*
 * Requests the current active state of networked training-manager assets when the scene starts and
 * applies the reply to the matching local objects. Initialization registers the request relay on
 * the server side and a client handler for the response, and only then sends the request.
 * Readiness is signalled right after sending, without waiting for any reply, so objects may change
 * state after the service reports ready. Each response carries a list of asset ids with an active
 * flag, and each id found locally is shown or hidden to match.
 */
using System;
using System.Collections.Generic;
using MojoSharp.Context;
using MojoSharp.SmartObjects;
using TrainingManager;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    public partial class PITrainingManagerSceneService : ITrainingManagerSceneService
    {
        [Inject] private INetworkMessageService networkMessageService;

        /// <summary>
        /// Holds the identifier returned when the asset-status response handler is registered.
        /// </summary>
        private NetworkMessageID tmAssetStatusMessage;

        #region ISceneService Implementation
        public string ServiceName => "PITrainingManagerSceneService";
        
        public bool IsServiceReady { get; private set; }

        public event Action OnExerciseEnded;

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;


        /// <summary>
        /// Subscribing has to come before sending, so the response handler exists before any reply
        /// can arrive.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            SubscribeToMessages();
            SendRequestMessage();
            SetServiceReady();
        }

        private void SetServiceReady()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private void SendRequestMessage()
        {
            networkMessageService.ClientSendMessageToServer(NetMessageType.TM_ASSET_STATUS_REQUEST, new EmptyNetMessage());
        }

        private void SubscribeToMessages()
        {
            networkMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.TM_ASSET_STATUS_REQUEST);
            // Replies of type TM_ASSET_STATUS_RESPONSE are routed to ReceiveTMAssetStatusSync as
            // TMAssetStatusNetMessage.
            tmAssetStatusMessage = networkMessageService.RegisterClientMessageHandler<TMAssetStatusNetMessage>(NetMessageType.TM_ASSET_STATUS_RESPONSE, ReceiveTMAssetStatusSync);
        }

        private void ReceiveTMAssetStatusSync(BaseNetMessage netMessage)
        {
            // The cast relies on this handler being registered only for TMAssetStatusNetMessage.
            foreach (TMAssetData tmAssetStatus in ((TMAssetStatusNetMessage)netMessage).AssetDataList)
            {
                // Looks up the networked object by its network id on this client. An id with no
                // local object is logged, and the loop goes on with the next entry.
                GameObject localObject = ClientScene.FindLocalObject(tmAssetStatus.assetId);
                if(localObject != null)
                 localObject.SetActive(tmAssetStatus.status);
                else
                    Debug.LogError("Could not find local object with id: " + tmAssetStatus.assetId);
            }
        }

        /// <summary>
        /// Adds no variables to the exercise report.
        /// </summary>
        public Dictionary<string, string> GetReportVariables()
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Finalize this service when a simulation is ended.
        /// </summary>
        public void FinalizeInScene()
        {

        }

        /// <summary>
        /// Method called when exercise has ended
        /// </summary>
        public void OnExerciseEndInScene()
        {
            
        }
 #endregion
    }
}
