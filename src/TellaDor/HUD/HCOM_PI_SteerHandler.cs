/*
 * Drives a two-sided steering bar from the telemetry steer position, swapping a SteerHandler in
 * for the plain pedal handler.
 */
using static TellaDor.Services.DriverTargetService;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_SteerHandler : HCOM_PI_PedalHandler
    {
        private HDES_SteerDescriptor _steerDescriptor;
        public HCOM_PI_SteerHandler(HDES_SteerDescriptor steerDescriptor)
        {
            _steerDescriptor = steerDescriptor;
        }

        /// <summary>
        /// Both descriptor fields are set before the base call, because the base invokes NewHandler
        /// and that needs them; this descriptor comes from the passed argument rather than
        /// GetComponent.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _steerDescriptor = (HDES_SteerDescriptor)(descriptor);
            _pedalDescriptor = _steerDescriptor;
            base.InitializeComponent(screen, descriptor);
        }

        protected override void NewHandler()
        {
            _pedalHandler = new SteerHandler(_steerDescriptor, _pedalDescriptor);
        }

        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }
            if (_telemetryService.TryGetValue(TelemetryId.SteerPosition, out float value))
            {
                _pedalHandler.FillUpdate(value);
            }
        }
    }
}
