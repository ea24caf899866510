/*
 * A local-simulator tachometer that builds a TachometerHandler after base initialization and feeds
 * it the data bus, coroutine and driver-target services.
 */
using DIContainer;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_TachometerHandler : HCOM_DashboardHandler
    {
        TachometerHandler _tachometerHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _tachometerHandler = new TachometerHandler((HDES_Tachometer)descriptor, userVehicleHelper);
            _dashboardHandler = _tachometerHandler;
            _tachometerHandler.InitializeComponent(databus, coroutineService, _driverTargetService);
            Initialized = true;
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}
