/*
 * A remote-panel speedometer that waits for the vehicle service before it builds anything.
 * InitializeComponent captures the descriptor. When the vehicle service is ready, a
 * SpeedometerHandler is built from the remote static info and fed telemetry, and only then is the
 * component marked initialized.
 */
using DIContainer;
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_SpeedometerHandler : HCOM_PI_DashboardHandler
    {
        private SpeedometerHandler _speedometerHandler;
        private HDES_Speedometer _descriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Speedometer)descriptor;
            base.InitializeComponent(screen, descriptor);
        }

        protected override void OnVehicleServiceReady()
        {
            userVehicleHelper = _vehicleService.RemoteStaticInfo;
            _speedometerHandler = new SpeedometerHandler(_descriptor, userVehicleHelper);
            _dashboardHandler = _speedometerHandler;
            _speedometerHandler.InitializeComponent(_telemetryService, coroutineService);
            Initialized = true;
        }

        /// <summary>
        /// This empty override means the base ShowComponent is not run.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
        }
    }
}
