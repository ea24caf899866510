/*
 * Graphs fuel consumption in kilometres per litre, with the average as channel 0 and the
 * instantaneous value as channel 1, plus emissions as channel 2. Each channel is shown or hidden
 * by its own UI toggle, and AverageFuelText is bound to the average value.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class ConsumptionInKmPerLeterEmissionsGraphManager : TelemetryGraphManager
    {
        public Selectable AverageFuelToggle;
        public Selectable FuelToggle;
        public Selectable EmissionToggle;
        public Text AverageFuelText;

        /// <summary>
        /// Each Selectable field must be a Toggle, or the as-cast gives null and Start throws
        /// NullReferenceException.
        /// </summary>
        void Start()
        {
            (AverageFuelToggle as Toggle).onValueChanged.AddListener(OnAverageFuelValueChanged);
            (FuelToggle as Toggle).onValueChanged.AddListener(OnFuelValueChanged);
            (EmissionToggle as Toggle).onValueChanged.AddListener(OnEmissionValueChanged);
        }

        void OnAverageFuelValueChanged(bool status)
        {
            ShowChannel(0, (AverageFuelToggle as Toggle).isOn);
        }

        void OnFuelValueChanged(bool status)
        {
            ShowChannel(1, (FuelToggle as Toggle).isOn);
        }

        void OnEmissionValueChanged(bool status)
        {
            ShowChannel(2, (EmissionToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            // The order of these calls sets the channel indices the handlers pass to ShowChannel.
            AddChannel(Color.blue, TelemetryId.AverageFuelConsumptionInKmPerLiter, false);
            AddChannel(Color.yellow, TelemetryId.FuelConsumptionInKmPerLiter, false);
            AddChannel(Color.red, TelemetryId.Emissions, true);
            AddValue(AverageFuelText, TelemetryId.AverageFuelConsumptionInKmPerLiter);
        }
    }
}
