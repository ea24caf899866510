/*
 * Polls odometer and distance telemetry every frame and redraws the six-digit and four-digit
 * counters of a BP_OdometerHandler only when a value differs from its cached copy.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_PI_BP_OdometerHandler : GenericPanelHandlerPI
    {
        protected HDES_BP_Odometers _descriptor;

        private BP_OdometerHandler _handler;
        /// <summary>
        /// The cached readings start at 0, so a first reading of 0 causes no redraw;
        /// DisplayIndicators draws the counters whatever the cache holds.
        /// </summary>
        private float _odometer;
        private float _distanceTraveled;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_BP_Odometers)descriptor;
            _handler = new BP_OdometerHandler(_descriptor);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void Update()
        {
            base.Update();
            if(_telemetryService.TryGetValue(TelemetryId.Odometer, out var newOdometer) && newOdometer != _odometer)
            {
                _odometer = newOdometer;
                OnOdometer(newOdometer);
            }

            if (_telemetryService.TryGetValue(TelemetryId.DistanceTraveled, out var newDistanceTraveled) && newDistanceTraveled != _distanceTraveled)
            {
                _distanceTraveled = newDistanceTraveled;
                OnDistanceTraveled(newDistanceTraveled);
            }
        }

        /// <summary>
        /// Ignores state and redraws both counters from GetValue, with 0 as the fallback;
        /// ForceDisplayIndicators does the same.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            OnOdometer(this.GetValue(TelemetryId.Odometer, 0f));
            OnDistanceTraveled(this.GetValue(TelemetryId.DistanceTraveled, 0f));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            OnOdometer(this.GetValue(TelemetryId.Odometer, 0f));
            OnDistanceTraveled(this.GetValue(TelemetryId.DistanceTraveled, 0f));
        }

        private void OnOdometer(float data)
        {
            _handler.SetExtendedKilometer(_descriptor.Odometer, data);
        }

        private void OnDistanceTraveled(float data)
        {
            _handler.SetKilometer(_descriptor.DistanceTraveled, data);
        }
    }
}
