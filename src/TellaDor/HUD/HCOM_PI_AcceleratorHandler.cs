/*
 * Fills a pedal bar with the gas pedal value read from telemetry, built on the shared setup in
 * HCOM_PI_PedalHandler.
 */
using static TellaDor.Services.DriverTargetService;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_AcceleratorHandler : HCOM_PI_PedalHandler
    {
        private HDES_AcceleratorDescriptor _acceleratorDescriptor;
        public HCOM_PI_AcceleratorHandler(HDES_AcceleratorDescriptor acceleratorDescriptor)
        {
            _acceleratorDescriptor = acceleratorDescriptor;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _acceleratorDescriptor = GetComponent<HDES_AcceleratorDescriptor>();
            _pedalDescriptor = _acceleratorDescriptor;

            base.InitializeComponent(screen, descriptor);
        }

        /// <summary>
        /// Skips frames until the base has finished initializing; a frame with no telemetry value
        /// leaves the bar as it was.
        /// </summary>
        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }
            if (_telemetryService.TryGetValue(TelemetryId.GasPedal, out float value))
            {
                _pedalHandler.FillUpdate(value);
            }
        }
    }
}
