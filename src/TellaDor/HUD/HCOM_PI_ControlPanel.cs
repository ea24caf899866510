/*
 * Drives a ControlPanel from the vehicle service's remote static info and from light telemetry
 * polled every frame instead of data bus events. The central panel is chosen at once or through a
 * self-removing OnServiceReady handler, and the full background is always switched off.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_ControlPanel : GenericPanelHandlerPI
    {
        [Inject]
        private IVehicleService _vehicleService;

        private HDES_ControlPanel _descriptor;
        private ControlPanel _controlPanel;

        /// <summary>
        /// Last on/off state seen per light, used only to detect changes; the background itself is
        /// decided by IsAnyLightOn.
        /// </summary>
        private bool _isPositionLights;
        private bool _isDipLights;
        private bool _isBeamLights;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_ControlPanel)descriptor;
            _controlPanel = new ControlPanel(_descriptor);

            base.InitializeComponent(screen, descriptor);

            if (_vehicleService.IsServiceReady)
            {
                _controlPanel.ChooseCentralPanel(_vehicleService.RemoteStaticInfo);
            }
            else
            {
                _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }

            _controlPanel.ChooseBackgroundPanel(IsAnyLightOn(), false);

            Initialized = true;
        }

        void VehicleServiceOnServiceReady(IService service)
        {
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _controlPanel.ChooseCentralPanel(_vehicleService.RemoteStaticInfo);
        }

        /// <summary>
        /// Replaces the base update entirely and runs without checking Initialized.
        /// </summary>
        protected override void Update()
        {
            CheckLights();
        }

        /// <summary>
        /// A value of exactly 1 counts as on. The first change found refreshes the background and
        /// returns, so when several lights change in one frame the rest are handled on later
        /// frames; a missing telemetry value skips that light.
        /// </summary>
        private void CheckLights()
        {
            float temporaryTelemetryValue;
            if (_telemetryService.TryGetValue(TelemetryId.PositionLights, out temporaryTelemetryValue))
            {
                var isPositionLights = temporaryTelemetryValue == 1f;
                if (_isPositionLights != isPositionLights)
                {
                    _isPositionLights = isPositionLights;
                    SetBackground();
                    return;
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.DipLights, out temporaryTelemetryValue))
            {
                var isDipLights = temporaryTelemetryValue == 1f;
                if (_isDipLights != isDipLights)
                {
                    _isDipLights = isDipLights;
                    SetBackground();
                    return;
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.HighBeam, out temporaryTelemetryValue))
            {
                var isBeamLights = temporaryTelemetryValue == 1f;
                if (_isBeamLights != isBeamLights)
                {
                    _isBeamLights = isBeamLights;
                    SetBackground();
                }
            }
        }

        private void SetBackground()
        {
            _controlPanel.SetBackground(IsAnyLightOn());
        }
    }
}
