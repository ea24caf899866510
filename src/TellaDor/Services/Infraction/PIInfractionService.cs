/*
 * Client-side infraction service that receives infraction events over the network instead of
 * detecting them itself. InitializeInScene reads the notification setting and registers handlers
 * for infraction events, max-points responses and points events. It then asks the server for the
 * max points and reports ready. FinalizeInScene unregisters those three handlers using the IDs
 * kept from registration. Incoming messages become InfractionEventData or InfractionPointsData and
 * go to the callbacks added through the Subscribe methods. The count and list queries return fixed
 * values.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class PIInfractionService : AbstractService, IInfractionService
    {
        [Inject]
        private IConfiguration _configuration;
        [Inject] private INetworkMessageService _netService;

        /// <summary>
        /// Starts from the Product_InfractionsNotification configuration value;
        /// SetDisplayInfractions can change it later.
        /// </summary>
        private bool _displayInfractions;
        /// <summary>
        /// IDs returned at registration, kept so FinalizeInScene can unregister exactly these
        /// handlers.
        /// </summary>
        private NetworkMessageID _networkMessageId;
        private NetworkMessageID _infractionMaxPointsMessageId;
        private NetworkMessageID _infractionPointsMessageId;

        private event Action<InfractionEventData> OnAnyInfraction;
        private event Action<InfractionPointsData> OnInfractionPoints;
        /// <summary>
        /// These are get-only and the constructor does not set them, so they stay 0; current points
        /// reach subscribers only through OnInfractionPoints.
        /// </summary>
        public int SecurityCurrentPoints { get; }
        public int EfficiencyCurrentPoints { get; }
        /// <summary>
        /// Set from the server's max-points response, which can only arrive after InitializeInScene
        /// sends its request; until then both are 0.
        /// </summary>
        public int SecurityMaxPoints { get; set; }
        public int EfficiencyMaxPoints { get; set; }
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;


        public PIInfractionService(ServiceHelper serviceHelper) : base(serviceHelper)
        {
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second initialization reports failure through OnServiceFailed and returns before
            // any handler is registered.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ErrorType.UNITIALIZED,
                    ServiceHelper.INITIALIZATION_ERROR,
                    string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }
            
            _configuration.TryGetValue("Product_InfractionsNotification", out _displayInfractions);

            _networkMessageId = _netService.RegisterClientMessageHandler<InfractionNetMessage>(
                NetMessageType.INFRACTION_EVENT,
                OnNotifyInfraction);
            
            _netService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.INFRACTION_MAXPOINTS_REQUEST);
            _infractionMaxPointsMessageId = _netService.RegisterClientMessageHandler<InfractionPointsNetMessage>(
                NetMessageType.INFRACTION_MAXPOINTS_RESPONSE,
                ReceiveInfractionMaxPointsSync
            );
            _infractionPointsMessageId = _netService.RegisterClientMessageHandler<InfractionPointsNetMessage>(
                NetMessageType.INFRACTION_POINTS_EVENT,
                OnNotifyInfractionPoints);

            // The request goes out only after the response handler above is registered, so a reply
            // that comes back at once still finds its handler.
            _netService.ClientSendMessageToServer(NetMessageType.INFRACTION_MAXPOINTS_REQUEST, new EmptyNetMessage());
            NotifyIsReady();
        }

        public void FinalizeInScene()
        {
            _netService.UnRegisterClientMessageHandler(_networkMessageId);
            _netService.UnRegisterClientMessageHandler(_infractionMaxPointsMessageId);
            _netService.UnRegisterClientMessageHandler(_infractionPointsMessageId);
        }

        private void OnNotifyInfraction(BaseNetMessage message)
        {
            InfractionNetMessage data = message as InfractionNetMessage;
            // Integer ids from the message are cast to InfractionId and Category; every network
            // infraction passes -1 as the third constructor argument.
            InfractionEventData e = new InfractionEventData((InfractionId) data.Data.infractionId, (Category) data.Data.categoryId, -1,
                data.Data.locution, data.Data.time, data.Data.points);
            // Subscribers are called only when at least one is attached.
            if (ObjectUtil.IsNotNull(OnAnyInfraction))
            {
                OnAnyInfraction(e);
            }
        }

        private void OnNotifyInfractionPoints(BaseNetMessage message)
        {
            InfractionPointsNetMessage data = message as InfractionPointsNetMessage;
            InfractionPointsData d = new InfractionPointsData(data.SecurityPoints, data.EfficiencyPoints);
            if (ObjectUtil.IsNotNull(OnInfractionPoints))
            {
                OnInfractionPoints(d);
            }
        }

        private void NotifyIsReady()
        {
            // IsServiceReady is set before the event is raised, so listeners already see the
            // service as ready.
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Always -1; this service does not count infractions by category.
        /// </summary>
        public int Count(Category category)
        {
            return -1;
        }

        public void SubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            OnAnyInfraction += callback;
        }

        public void UnSubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            OnAnyInfraction -= callback;
        }

        public void SubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints)
        {
            OnInfractionPoints += onInfractionPoints;
        }
        
        public void UnSubscribeInfractionPoints(Action<InfractionPointsData> onInfractionPoints)
        {
            OnInfractionPoints -= onInfractionPoints;
        }

        /// <summary>
        /// Only clears the ready flag; network handlers stay registered until FinalizeInScene.
        /// </summary>
        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        /// <summary>
        /// Always 0 for any id.
        /// </summary>
        public int Count(InfractionId id)
        {
            return 0;
        }

        public void SetDisplayInfractions(bool display)
        {
            _displayInfractions = display;
        }

        public bool GetDisplayInfractions()
        {
            return _displayInfractions;
        }

        /// <summary>
        /// Returns a new empty list on each call; forwarded infractions are not stored.
        /// </summary>
        public List<InfractionEventData> GetInfractionList()
        {
            return new List<InfractionEventData>();
        }
        
        private void ReceiveInfractionMaxPointsSync(BaseNetMessage netmsg)
        {
            // A direct cast, so a message of any other type throws InvalidCastException.
            var pointsNetMessage = (InfractionPointsNetMessage) netmsg;
            EfficiencyMaxPoints = pointsNetMessage.EfficiencyPoints;
            SecurityMaxPoints = pointsNetMessage.SecurityPoints;
        }
    }
}
