/*
 * A remote-panel tachometer built the same way as the speedometer. The descriptor is stored at
 * initialization, and the TachometerHandler is created, given telemetry and marked initialized
 * once the vehicle service is ready.
 */
using DIContainer;
using TellaDor.HUD;
using TellaDor.Services.Telemetry;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class HCOM_PI_TachometerHandler : HCOM_PI_DashboardHandler
    {
        TachometerHandler _tachometerHandler;
        private HDES_Tachometer _descriptor;
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Tachometer)descriptor;
            base.InitializeComponent(screen, descriptor);
        }

        protected override void OnVehicleServiceReady()
        {
            userVehicleHelper = _vehicleService.RemoteStaticInfo;
            _tachometerHandler = new TachometerHandler(_descriptor, userVehicleHelper);
            _dashboardHandler = _tachometerHandler;
            _tachometerHandler.InitializeComponent(_telemetryService, coroutineService);
            Initialized = true;
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}
