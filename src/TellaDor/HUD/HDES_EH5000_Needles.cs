/*
 * Descriptor for four needle gauges: oil pressure, fuel, cooling liquid and oil temperature. Each
 * gauge has an ON and an OFF Needle, and each Needle has a matching Image, for sixteen references.
 * indicatorBars is a separate Image array. Every reference is left null unless it is assigned in
 * the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EH5000_Needles : AbstractHComponentDescriptor
    {
        [SerializeField] public Needle oilPressureNeedleON;
        [SerializeField] public Image oilPressureNeedleImageON;
        [SerializeField] public Needle oilPressureNeedleOFF;
        [SerializeField] public Image oilPressureNeedleImageOFF;
        [SerializeField] public Needle fuelNeedleON;
        [SerializeField] public Image fuelNeedleImageON;
        [SerializeField] public Needle fuelNeedleOFF;
        [SerializeField] public Image fuelNeedleImageOFF;
        [SerializeField] public Needle coolingLiqNeedleON;
        [SerializeField] public Image coolingLiqNeedleImageON;
        [SerializeField] public Needle coolingLiqNeedleOFF;
        [SerializeField] public Image coolingLiqNeedleImageOFF;
        [SerializeField] public Needle oilTempNeedleON;
        [SerializeField] public Image oilTempNeedleImageON;
        [SerializeField] public Needle oilTempNeedleOFF;
        [SerializeField] public Image oilTempNeedleImageOFF;

        [SerializeField] public Image[] indicatorBars;
    }
}
