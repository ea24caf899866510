/*
 * Fills a pedal bar with the brake pedal value read from telemetry, built on HCOM_PI_PedalHandler.
 */
using static TellaDor.Services.DriverTargetService;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_BrakeHandler : HCOM_PI_PedalHandler
    {
        private HDES_BrakeDescriptor _descriptor;

        public HCOM_PI_BrakeHandler(HDES_BrakeDescriptor brakeDescriptor)
        {
            _descriptor = brakeDescriptor;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_BrakeDescriptor>();
            _pedalDescriptor = _descriptor;

            base.InitializeComponent(screen, descriptor);
        }

        /// <summary>
        /// Waits for initialization; a frame with no telemetry value leaves the bar unchanged.
        /// </summary>
        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }
            if (_telemetryService.TryGetValue(TelemetryId.BrakePedal, out float value))
            {
                _pedalHandler.FillUpdate(value);
            }
        }
    }
}
