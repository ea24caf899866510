/*
 * Graphs average fuel consumption, instantaneous fuel consumption and emissions as channels 0, 1
 * and 2, each shown or hidden by its own toggle, and binds the AverageFuelText label to the
 * average fuel telemetry value.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class ConsumptionEmissionsGraphManager : TelemetryGraphManager
    {
        public Selectable AverageFuelToggle;
        public Selectable FuelToggle;
        public Selectable EmissionToggle;
        public Text AverageFuelText;

        void Start()
        {
            (AverageFuelToggle as Toggle).onValueChanged.AddListener(OnAverageFuelValueChanged);
            (FuelToggle as Toggle).onValueChanged.AddListener(OnFuelValueChanged);
            (EmissionToggle as Toggle).onValueChanged.AddListener(OnEmissionValueChanged);
        }

        void OnAverageFuelValueChanged(bool status)
        {
            // Reads isOn rather than the status argument; both carry the toggle's new state.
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
            // Channel indices follow the order of these AddChannel calls, so moving one line means
            // changing the index in the matching toggle handler.
            AddChannel(Color.blue, TelemetryId.AverageFuelConsumption, false);
            AddChannel(Color.yellow, TelemetryId.FuelConsumption, false);
            AddChannel(Color.red, TelemetryId.Emissions, true);
            AddValue(AverageFuelText, TelemetryId.AverageFuelConsumption);
        }
    }
}
