/*
 * Graphs brake, gas and decelerator pedal telemetry as channels 0, 1 and 2, each shown or hidden
 * by its toggle. Each channel's colour is taken from an Image found under that toggle's parent.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class MaqSimPedalsGraphManager : TelemetryGraphManager
    {
        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable DeceleratorToggle;

        void Start()
        {
            (BrakeToggle as Toggle).onValueChanged.AddListener(OnBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (DeceleratorToggle as Toggle).onValueChanged.AddListener(OnDeceleratorValueChanged);
        }

        /// <summary>
        /// Handlers are declared out of index order; the index, not the position here, ties each
        /// one to its channel.
        /// </summary>
        void OnDeceleratorValueChanged(bool status)
        {
            ShowChannel(2, (DeceleratorToggle as Toggle).isOn);
        }

        void OnBrakeValueChanged(bool status)
        {
            ShowChannel(0, (BrakeToggle as Toggle).isOn);
        }

        void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(1, (AcceleratorToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            // GetComponentInChildren checks the parent object first and then its descendants,
            // returning only components on active objects; if none is found it returns null and
            // reading color throws.
            Color graphColor = BrakeToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.BrakePedal, false);
            graphColor = AcceleratorToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.GasPedal, false);
            graphColor = DeceleratorToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.Decelerator, false);
        }
    }
}
