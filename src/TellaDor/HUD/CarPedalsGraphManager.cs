/*
 * Plots brake, gas and clutch pedal telemetry as three coloured channels whose visibility follows
 * three UI toggles. CreateChannels registers the channels in the order 0 brake, 1 gas, 2 clutch,
 * and each toggle handler shows or hides the channel at the matching index.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class CarPedalsGraphManager : TelemetryGraphManager
    {
        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable ClutchToggle;

        /// <summary>
        /// Each Selectable field must hold a Toggle; otherwise the as-cast yields null and Start
        /// throws a NullReferenceException.
        /// </summary>
        void Start()
        {
            (BrakeToggle as Toggle).onValueChanged.AddListener(OnBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (ClutchToggle as Toggle).onValueChanged.AddListener(OnClutchValueChanged);
        }

        void OnBrakeValueChanged(bool status)
        {
            ShowChannel(0, (BrakeToggle as Toggle).isOn);
        }

        void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(1, (AcceleratorToggle as Toggle).isOn);
        }

        void OnClutchValueChanged(bool status)
        {
            ShowChannel(2, (ClutchToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            AddChannel(Color.red, TelemetryId.BrakePedal, false);
            AddChannel(Color.green, TelemetryId.GasPedal, false);
            AddChannel(Color.yellow, TelemetryId.ClutchPedal, false);
        }
    }
}
