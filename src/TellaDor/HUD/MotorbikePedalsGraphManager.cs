/*
 * Graphs four controls (front brake, rear brake, gas and clutch) as channels 0 to 3 in blue, red,
 * green and yellow, each shown or hidden by its own UI toggle.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class MotorbikePedalsGraphManager : TelemetryGraphManager
    {
        public Selectable FrontBrakeToggle;
        public Selectable BackBrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable ClutchToggle;

        /// <summary>
        /// All four fields must hold Toggle components; a non-Toggle Selectable makes the as-cast
        /// null, and Start throws NullReferenceException.
        /// </summary>
        void Start()
        {
            (FrontBrakeToggle as Toggle).onValueChanged.AddListener(OnFrontBrakeValueChanged);
            (BackBrakeToggle as Toggle).onValueChanged.AddListener(OnBackBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (ClutchToggle as Toggle).onValueChanged.AddListener(OnClutchValueChanged);
        }

        void OnFrontBrakeValueChanged(bool status)
        {
            // The handler reads isOn instead of the status argument; both hold the toggle's new
            // state.
            ShowChannel(0, (FrontBrakeToggle as Toggle).isOn);
        }

        void OnBackBrakeValueChanged(bool status)
        {
            ShowChannel(1, (BackBrakeToggle as Toggle).isOn);
        }

        void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(2, (AcceleratorToggle as Toggle).isOn);
        }

        void OnClutchValueChanged(bool status)
        {
            ShowChannel(3, (ClutchToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            // Channel indices 0 to 3 come from this call order, matching the handlers.
            AddChannel(Color.blue, TelemetryId.FrontBrake, false);
            AddChannel(Color.red, TelemetryId.RearBrake, false);
            AddChannel(Color.green, TelemetryId.GasPedal, false);
            AddChannel(Color.yellow, TelemetryId.ClutchPedal, false);
        }
    }
}
