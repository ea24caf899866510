/*
 * Graphs fuel consumption per hour and emissions, adding a channel only for each toggle that is
 * active in the hierarchy. It records where the emissions channel landed so that its toggle
 * controls the right index.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class LogSimConsumptionEmissionsGraphManager : TelemetryGraphManager
    {
        public Selectable FuelToggle;
        public Selectable EmissionToggle;

        int emissionChannelIndex = 1;

        void Start()
        {
            (FuelToggle as Toggle).onValueChanged.AddListener(OnFuelValueChanged);
            (EmissionToggle as Toggle).onValueChanged.AddListener(OnEmissionValueChanged);
        }

        void OnFuelValueChanged(bool status)
        {
            ShowChannel(0, (FuelToggle as Toggle).isOn);
        }

        void OnEmissionValueChanged(bool status)
        {
            ShowChannel(emissionChannelIndex, (EmissionToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            if (FuelToggle.gameObject.activeInHierarchy)
            {
                AddChannel(Color.cyan, TelemetryId.FuelConsumptionLiterHour, false);
            }

            if (EmissionToggle.gameObject.activeInHierarchy)
            {
                // Emissions take index 1 after the fuel channel, or index 0 when the fuel toggle
                // is inactive and no fuel channel was added; for example, with fuel hidden,
                // emissions is index 0.
                emissionChannelIndex = FuelToggle.gameObject.activeInHierarchy ? 1 : 0;
                AddChannel(Color.red, TelemetryId.Emissions, true);
            }
        }
    }
}
