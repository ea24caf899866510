/*
 * Attaches a free route arrow to the object it follows on the client. After injection it registers
 * a handler for the settings response and subscribes to the scene lifecycle. When the scene
 * initializes it sends an empty request to the server. The response names the arrow and the entity
 * by network id and gives the asset type. The handler then parents the arrow under the entity and
 * starts its ChasedFreeRouteArrow with an upward offset, made of an entity-specific pivot shift
 * plus the arrow's half height. The handler is unregistered when the scene finalizes.
 */
using TellaDor.Services.Network;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using RouteCreator;

namespace TellaDor.Services.Network.Messages
{
    public class PIFreeRouteArrowHierarchySync : IInitializeInScene, IFinalizeInScene
    {
        /// <summary>
        /// Zenject fills injected fields before it calls the [Inject] method, so this service is
        /// ready when Construct runs.
        /// </summary>
        [Inject]
        INetworkMessageService networkMessageService;
        /// <summary>
        /// Handle returned by the handler registration, kept so FinalizeInScene can remove the same
        /// handler.
        /// </summary>
        NetworkMessageID netMsgId;

        [Inject]
        IOrchestrator orchestrator;

        Transform arrowParentTransform;
        Transform arrowTransform;

        [Inject]
        ArrowAnimationSettings _arrowAnimSettings;

        AssetType type;
        bool isBycicle;

        /// <summary>
        /// Cached half height of the arrow mesh; 0 means it has not been measured yet.
        /// </summary>
        float arrowHalfHeight;


        [Inject]
        public void Construct()
        {
            // The response handler is registered before the scene flow starts, so it is in place
            // before InitializeInScene sends the request.
            SubscribeToMessages();
            SubscribeToFlow(orchestrator);
        }


        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
            orchestrator.SubscribeFinalizeInScene(this);
        }
        public void InitializeInScene()
        {
            SendRequestMessage();
        }

        void SendRequestMessage()
        {
            const NetMessageType msgType = NetMessageType.FREEROUTEARROW_INITSETTINGS_REQUEST;
            networkMessageService.ClientSendMessageToServer(msgType, new EmptyNetMessage());
        }



        void SubscribeToMessages()
        {
            netMsgId = networkMessageService.RegisterClientMessageHandler<FreeRouteArrowNetMessage>(NetMessageType.FREEROUTEARROW_INITSETTINGS_RESPONSE, OnCircuitLinePiecesResponseReceive);
        }

       
        void OnCircuitLinePiecesResponseReceive(BaseNetMessage netmsg)
        {
            FreeRouteArrowNetMessage message = (FreeRouteArrowNetMessage)netmsg;
            type = message.assetType;
            isBycicle = message.isBycicle;
            // type and isBycicle are stored before this call because EntityCompensate reads type
            // while the offset is computed.
            SetArrowInCharacterHierchy(message.arrowNetInstanceId, message.charNetInstanceId);
        }


        #region Compensation Stuff


        void ArrowCompensate(ref Vector3 totalCompensation)
        {
            // Measured once from the first MeshRenderer under the arrow; bounds.extents.y is half
            // the mesh height. A measured value of exactly 0 leads to a new measurement on every
            // call.
            arrowHalfHeight = arrowHalfHeight == 0 ? arrowTransform.GetComponentInChildren<MeshRenderer>().bounds.extents.y : arrowHalfHeight;
            totalCompensation += Vector3.up * arrowHalfHeight;
        }

        void EntityCompensate(ref Vector3 totalCompensation)
        {
            switch (type)
            {
                case AssetType.vehicle:
                case AssetType.logsimVehicle:
                    // The descriptor is looked for under the entity the arrow is now parented to.
                    SMKTrafficVehicleGraphicsDescriptor descriptor = arrowParentTransform.gameObject.transform.GetComponentInChildren<SMKTrafficVehicleGraphicsDescriptor>();

                    if (ObjectUtil.IsNotNull(descriptor))
                    {
                        // Adds the descriptor's pivot position relative to its parent; without a
                        // descriptor, vehicles get no entity offset.
                        totalCompensation += descriptor.MinimapIconPivot.localPosition;
                    }
                    break;
                case AssetType.ball:
                    totalCompensation += new Vector3(0f, 0.106f, 0f);  // this is the compensation for the soccer ball
                    break;
                case AssetType.pedrestrian:
                    // Asset types not listed in this switch add no entity offset.
                    totalCompensation += new Vector3(0f, 1.5f, 0f);
                    break;
            }
        }

        /// <summary>
        /// Sums the entity and arrow offsets. Example: a pedestrian with an arrow half height of
        /// 0.25 gives (0, 1.75, 0).
        /// </summary>
        Vector3 CharacterPivotCompensation()
        {
            Vector3 totalmoveCompesantion = Vector3.zero;

            EntityCompensate(ref totalmoveCompesantion);
            ArrowCompensate(ref totalmoveCompesantion); 

            return totalmoveCompesantion;
        }
        #endregion


        void SetArrowInCharacterHierchy(NetworkInstanceId arrowId, NetworkInstanceId entityId)
        {
            try
            {
                //Find References
                arrowParentTransform = ClientScene.FindLocalObject(entityId).transform;
                // ClientScene.FindLocalObject returns null for an id that is not known locally,
                // and reading .transform then throws. The catch below handles that case.
                arrowTransform = ClientScene.FindLocalObject(arrowId).transform;
                //Assign arrow as a child of the character
                arrowTransform.SetParent(arrowParentTransform);
                // The offset is computed after parenting because EntityCompensate searches
                // arrowParentTransform. Any failure here leaves the arrow without an initialized
                // animation and is only logged.
                arrowTransform.GetComponent<ChasedFreeRouteArrow>().Initialize(_arrowAnimSettings, CharacterPivotCompensation());
            }
            catch (System.Exception e)
            {
                Debug.LogError("Unable to start the free route chase arrow animation");
                Debug.LogError(e.ToString());
            }
        }

        public void FinalizeInScene()
        {
            // Removes the handler registered in Construct, so later responses are no longer
            // handled by this instance.
            networkMessageService.UnRegisterClientMessageHandler(netMsgId);
        }
    }
}
