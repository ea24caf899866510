/*
 * Drives the shared PPInclinometerHandler from data bus pitch and roll values. It removes its own
 * game object when the main vehicle has no enabled inclinometer. That check runs at once if the
 * vehicle service is ready; otherwise it waits for the service's ready event and unsubscribes from
 * that event on the first call.
 */
using TellaDor.HUD;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PP_InclinometerHandler : GenericPanelHandler
    {
        private HDES_IG_InclinometerPanel _descriptor;
        private VehicleDynamics.IInclinometer _inclinometer;
        private PPInclinometerHandler _handler;
        

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_IG_InclinometerPanel)descriptor;

            _handler = new PPInclinometerHandler(_descriptor);
            
            base.InitializeComponent(screen, descriptor);

            if (vehicleService.IsServiceReady)
            {
                CheckInclinometer();
            }
            else
            {
                vehicleService.OnServiceReady += OnVehicleServiceReady;
            }
        }

        private void OnVehicleServiceReady(TellaDor.Services.IService service)
        {
            vehicleService.OnServiceReady -= OnVehicleServiceReady;
            CheckInclinometer();
        }

        private void CheckInclinometer()
        {
            // The component is marked initialised before the check, and DestroyImmediate removes
            // the whole game object when the inclinometer is missing or disabled.
            Initialized = true;
            _inclinometer = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IInclinometer>();

            if (_inclinometer == null || !_inclinometer.IsInclinometerEnabled)
            {
                DestroyImmediate(gameObject);
            }
        }
        
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Pitching, SetPitching);
            databus.SubscribeOnChangeValue(DataBusKey.Rolling, SetRolling);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Pitching, SetPitching);
            databus.UnsubscribeOnChangeValue(DataBusKey.Rolling, SetRolling);
        }

        private void SetPitching(DataBusObject dataBusObject)
        {
            var angle = (float) dataBusObject.Value;
            _handler.SetPitching(angle);
        }
        
        private void SetRolling(DataBusObject dataBusObject)
        {
            var angle = (float) dataBusObject.Value;
            _handler.SetRolling(angle);
        }

        /// <summary>
        /// Bus subscriptions are dropped whenever the component is disabled, which Unity also does
        /// just before destroying an active object.
        /// </summary>
        private void OnDisable()
        {
            UnsubscribeToBus();
        }
    }
}
