/*
 * Descriptor listing nine failure and warning images, each set in the inspector. They are air
 * pressure, engine, transmission, engine oil pressure, transmission oil filter, battery, tipper
 * position, caution and water overheating.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_DP_Failures : AbstractHComponentDescriptor
    {
        [SerializeField]
        public Image AirPressureWarning;
        [SerializeField]
        public Image EngineFailure;
        [SerializeField]
        public Image TransmissionFailure;
        [SerializeField]
        public Image EngineOilPressureWarning;
        [SerializeField]
        public Image TransmissionOilFilterFailure;
        [SerializeField]
        public Image Battery;
        [SerializeField]
        public Image TipperPositionFailure;
        [SerializeField]
        public Image Caution;
        [SerializeField]
        public Image WaterOverheating;
    }
}
