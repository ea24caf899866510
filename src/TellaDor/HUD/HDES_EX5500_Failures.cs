/*
 * Descriptor of failure icons for this HUD. coolingLiquidOverheating has White, Ambar and Red
 * images. Oil pressure, oil temperature, fuel level and hydraulic temperature each have White and
 * Red images. Engine overheat, transmission oil pressure low and crawler tension are single
 * images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EX5500_Failures : AbstractHComponentDescriptor
    {
        [SerializeField] public Image coolingLiquidOverheatingWhite;
        [SerializeField] public Image coolingLiquidOverheatingAmbar;
        [SerializeField] public Image coolingLiquidOverheatingRed;
        [SerializeField] public Image oilPressureWhite;
        [SerializeField] public Image oilPressureRed;
        [SerializeField] public Image oilTemperatureWhite;
        [SerializeField] public Image oilTemperatureRed;
        [SerializeField] public Image fuelLevelWhite;
        [SerializeField] public Image fuelLevelRed;
        [SerializeField] public Image engineOverHeat;
        [SerializeField] public Image transmissionOilPressureLow;
        [SerializeField] public Image crawlerTension;
        [SerializeField] public Image hydraulicTempWhite;
        [SerializeField] public Image hydraulicTempRed;
    }
}
