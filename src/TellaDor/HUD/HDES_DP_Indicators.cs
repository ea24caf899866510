/*
 * Descriptor of Bar widgets for fuel, water temperature, converter oil temperature, hydraulic oil
 * temperature, retarder and retarder oil temperature, plus an Image for the retarder icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_DP_Indicators : AbstractHComponentDescriptor
    {
        [Header("Bars")]
        [SerializeField]
        public Bar FuelBar;

        [SerializeField]
        public Bar WaterTemperatureBar;

        [SerializeField]
        public Bar ConverterOilTemperatureBar;

        [SerializeField]
        public Bar HydraulicOilTemperatureBar;

        [SerializeField]
        public Bar Retarder;
        [SerializeField]
        public Image RetarderIcon;

        [SerializeField]
        public Bar RetarderOilTemperature;
    }
}
