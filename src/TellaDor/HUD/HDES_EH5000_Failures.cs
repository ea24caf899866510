/*
 * Descriptor of warning and failure icons, all set in the inspector under one header.
 * coolingLiquidOverheating has White, Ambar and Red images. Oil pressure, oil temperature, fuel
 * level and hydraulic temperature each have White and Red images. The remaining icons are single
 * images, such as caution, warning, engine overheat and crawler tension.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EH5000_Failures : AbstractHComponentDescriptor
    {
        [Header("Warning Failures Icons")]
        [SerializeField] public Image caution;
        [SerializeField] public Image coolingLiquidOverheatingWhite;
        [SerializeField] public Image coolingLiquidOverheatingAmbar;
        [SerializeField] public Image coolingLiquidOverheatingRed;
        [SerializeField] public Image oilPressureWhite;
        [SerializeField] public Image oilPressureRed;
        [SerializeField] public Image oilTemperatureWhite;
        [SerializeField] public Image oilTemperatureRed;
        [SerializeField] public Image fuelLevelWhite;
        [SerializeField] public Image fuelLevelRed;
        [SerializeField] public Image warning;
        [SerializeField] public Image engineOverHeat;
        [SerializeField] public Image transmissionOilPressureLow;
        [SerializeField] public Image hydraulicOilTempHigh;
        [SerializeField] public Image crawlerTension;
        [SerializeField] public Image hydraulicTempWhite;
        [SerializeField] public Image hydraulicTempRed;
    }
}
