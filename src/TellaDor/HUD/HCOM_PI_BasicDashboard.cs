/*
 * Feeds live vehicle telemetry into a basic dashboard every frame, but only when the product
 * configuration enables the observer panel. If the telemetry service is not ready yet,
 * initialization waits for its ready event. It then fetches the vehicle's static info and sets
 * _initialized. From then on, Update sends gear, retarder, RPM and speed to the handler while the
 * motor runs, and shuts the display off when it stops.
 */
namespace TellaDor.HUD
{
    using TellaDor.Configuration;
    using TellaDor.Services;
    using TellaDor.Services.Telemetry;
    using UnityEngine;
    using VehicleDatabase;
    using VehicleDynamics;
    using Zenject;

    public class HCOM_PI_BasicDashboard : AbstractHComponent
    {
        [Inject]        
        private IConfiguration _configuration;
        [Inject]
        private ITelemetryService _telemetryService;
        [Inject]
        private IVehicleService _vehicleService;

        private HDES_IG_BasicDashboard basicDashboardDescriptor;
        private BasicDashboardHandler basicDashboardHandler;
        private UserVehicleHelper _userVehicleHelper;

        private bool _initialized;

        /// <summary>
        /// A missing or false Product_Has_ObserverPanel removes the dashboard and returns before
        /// any telemetry hookup. _initialized then stays false, and Update does nothing.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            basicDashboardDescriptor = descriptor as HDES_IG_BasicDashboard;
            basicDashboardHandler = new BasicDashboardHandler(basicDashboardDescriptor);

            if (!_configuration.TryGetValue("Product_Has_ObserverPanel", out bool hasObserverPanel) || !hasObserverPanel)
            {
                basicDashboardHandler.RemoveController(false, gameObject);
                return;
            }

            if (_telemetryService.IsServiceReady)
            {
                CheckTelemetry();
            }
            else
            {
                _telemetryService.OnServiceReady += OnServiceReady;
            }
        }

        private void OnServiceReady(IService service)
        {
            // Unsubscribes first, so this handler runs only once even if the event fires again.
            _telemetryService.OnServiceReady -= OnServiceReady;
            CheckTelemetry();
        }

        private void CheckTelemetry()
        {
            _userVehicleHelper = _vehicleService.RemoteStaticInfo;

            // The dashboard is removed when there is no telemetry info, but _initialized is still
            // set below.
            if (!_telemetryService.ExistsTelemetryInfo())
            {
                basicDashboardHandler.RemoveController(false, gameObject);                
            }

            _initialized = true;
        }

        public override void ShowComponent(object screenData)
        {
            
        }

        void Update()
        {
            // False until CheckTelemetry has run, so no values are read before the service is
            // ready.
            if (_initialized)
            {
                SetTelemetry();
            }
        }

        private void SetTelemetry()
        {
            // A MotorStatus of exactly 1 counts as running. ShutOffDisplay is called only while
            // the handler's _isShutoff is false, and the running branch clears that flag so the
            // next stop reaches it again.
            if (_telemetryService.GetValue(TelemetryId.MotorStatus) == 1)
            {
                basicDashboardHandler.SetAutomaticGear(basicDashboardDescriptor.gears, (int)_telemetryService.GetValue(TelemetryId.AutomaticGear));
                SetGear();
                SetRetarder();
                basicDashboardHandler.SetRPM(_telemetryService.GetValue(TelemetryId.RPM));
                basicDashboardHandler.SetVelocity(_telemetryService.GetValue(TelemetryId.Velocity));
                basicDashboardHandler._isShutoff = false;
            }
            else if (!basicDashboardHandler._isShutoff)
            {
                basicDashboardHandler.ShutOffDisplay();
            }
        }

        private void SetRetarder()
        {
            // When the service has no retarder entry, the retarder display is turned off with
            // empty text.
            if (_telemetryService.ContainsId(TelemetryId.Retarder))
            {
                basicDashboardHandler.SetRetarder(true, _telemetryService.GetValue(TelemetryId.Retarder).ToString());
            }
            else
            {
                basicDashboardHandler.SetRetarder(false, string.Empty);
            }
        }

        private void SetGear()
        {
            // Without static vehicle info, the gear is shown without the HUD multiplier and
            // low-gear settings. The gear value is cast to int, which truncates, so 3.9 becomes 3.
            if (ObjectUtil.IsNotNull(_userVehicleHelper))
            {
                basicDashboardHandler.SetGear(basicDashboardDescriptor.littleGear, (int)_telemetryService.GetValue(TelemetryId.GearShift),
                    true, _userVehicleHelper.HudData.multiplier, _userVehicleHelper.HudData.logear, _userVehicleHelper.HudData.loPreviousGear);
            }
            else
            {
                basicDashboardHandler.SetGear(basicDashboardDescriptor.littleGear, (int)_telemetryService.GetValue(TelemetryId.GearShift), false, 0, false, false);
            }
        }
    }
}
