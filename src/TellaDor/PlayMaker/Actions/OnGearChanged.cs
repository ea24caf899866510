/*
 * Sends Transition whenever the gear changes on a manual vehicle with a running engine. Entry
 * subscribes to data bus changes of gear, engine running and automatic flags at once if the
 * vehicle service is ready, and otherwise after its OnServiceReady event fires. OnUpdate compares
 * the cached values, and exit removes the bus subscriptions.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using VehiclePhysics.Specialized;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Send an event if the vehicle have")]
    public class OnGearChanged : FsmStateAction
    {
        public FsmEvent Transition;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;
        
        IVehicleService _vehicleService;
        IDataBusService _databus;
        
        bool _isSubscribedToBus;
        bool _isWorking;
        bool _isAutomatic;
        int _currentGear;
        /// <summary>
        /// Holds the gear last reported with an event. It is not reset on entry, so it carries
        /// across state visits and starts at 0.
        /// </summary>
        int _lastGear;
        
        [Inject]
        public void PostInject(IVehicleService vehicleService, IDataBusService dataBusService)
        {
            _vehicleService = vehicleService;
            _databus = dataBusService;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            if (_vehicleService.IsServiceReady)
            {
                SubscribeToBus();
                return;
            }

            _vehicleService.OnServiceReady += OnVehicleReady;
        }

        void OnVehicleReady(IService service)
        {
            // Detaches itself first, so the ready event leads to subscription only once.
            _vehicleService.OnServiceReady -= OnVehicleReady;
            SubscribeToBus();
        }

        void SubscribeToBus()
        {
            if (_databus.IsNotNull() && _isSubscribedToBus == false)
            {
                DataBusObject obj;
                // Current values are read before subscribing, so the cache starts from the bus's
                // present values instead of waiting for the next change.
                if (_databus.TryRead(DataBusKey.Gear, out obj))
                {
                    SetCurrentGear(obj);
                }
                
                if (_databus.TryRead(DataBusKey.EngineRunning, out obj))
                {
                    IsWorking(obj);
                }

                if (_databus.TryRead(DataBusKey.IsAutomatic, out obj))
                {
                    IsAutomatic(obj);
                }

                _databus.SubscribeOnChangeValue(DataBusKey.Gear, SetCurrentGear);
                _databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsWorking);
                _databus.SubscribeOnChangeValue(DataBusKey.IsAutomatic, IsAutomatic);

                // Guards against a double subscription if both entry and the ready event reach
                // this point.
                _isSubscribedToBus = true;
            }
        }

        void UnsubscribeToBus()
        {
            if (_databus.IsNotNull() && _isSubscribedToBus)
            {
                _databus.UnsubscribeOnChangeValue(DataBusKey.Gear, SetCurrentGear);
                _databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsWorking);
                _databus.UnsubscribeOnChangeValue(DataBusKey.IsAutomatic, IsAutomatic);

                _isSubscribedToBus = false;
            }
        }

        void IsAutomatic(DataBusObject obj)
        {
            if (obj.IsNotNull())
            {
                _isAutomatic = (bool) obj.Value;
            }
        }

        void IsWorking(DataBusObject obj)
        {
            if (obj.IsNotNull())
            {
                _isWorking = (bool) obj.Value;
            }
        }

        void SetCurrentGear(DataBusObject obj)
        {
            if (obj.IsNotNull())
            {
                _currentGear = (int) obj.Value;
            }
        }

        public override void OnUpdate()
        {
            // While the vehicle is automatic or the engine is off, _lastGear is not updated, so a
            // gear change made then fires once the engine runs with a manual gearbox. E.g.
            // entering in gear 3 with _lastGear 0 fires on the first qualifying update.
            if (_isAutomatic == false && _isWorking)
            {
                if (_lastGear != _currentGear)
                {
                    _lastGear = _currentGear;
                    Fsm.Event(Transition);
                }
            }
        }
        
        public override void OnExit()
        {
            base.OnExit();
            UnsubscribeToBus();
        }
    }
}
