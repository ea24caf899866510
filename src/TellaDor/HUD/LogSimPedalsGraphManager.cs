/*
 * Graphs brake, gas and inching pedal telemetry as channels 0, 1 and 2 in fixed red, green and
 * yellow, each shown or hidden by its matching UI toggle.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class LogSimPedalsGraphManager : TelemetryGraphManager
    {
        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable InchingPedalToggle;

        /// <summary>
        /// Toggles are hooked up in Start; each Selectable field must be a Toggle, or the as-cast
        /// gives null and throws here.
        /// </summary>
        void Start()
        {
            (BrakeToggle as Toggle).onValueChanged.AddListener(OnBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (InchingPedalToggle as Toggle).onValueChanged.AddListener(OnInchingValueChanged);
        }

        void OnBrakeValueChanged(bool status)
        {
            ShowChannel(0, (BrakeToggle as Toggle).isOn);
        }
        void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(1, (AcceleratorToggle as Toggle).isOn);
        }

        void OnInchingValueChanged(bool status)
        {
            ShowChannel(2, (InchingPedalToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            // The index used by each handler is this call's position in the sequence, so both must
            // change together.
            AddChannel(Color.red, TelemetryId.BrakePedal, false);
            AddChannel(Color.green, TelemetryId.GasPedal, false);
            AddChannel(Color.yellow, TelemetryId.InchingPedal, false);
        }
    }
}
