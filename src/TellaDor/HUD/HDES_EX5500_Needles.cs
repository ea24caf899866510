/*
 * Descriptor for four needle gauges: oil pressure, oilHydraPressureNeeldle, cooling liquid and oil
 * temperature. Each gauge has an ON and an OFF Needle with a matching Image for each, giving
 * sixteen serialized references in all. Each reference stays null unless it is assigned in the
 * inspector. Unlike the EH5000 needles descriptor, it has no indicator bar array.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EX5500_Needles : AbstractHComponentDescriptor
    {
        [SerializeField] public Needle oilPressureNeedleON;
        [SerializeField] public Image oilPressureNeedleImageON;
        [SerializeField] public Needle oilPressureNeedleOFF;
        [SerializeField] public Image oilPressureNeedleImageOFF;
        [SerializeField] public Needle oilHydraPressureNeeldleON;
        [SerializeField] public Image oilHydraPressureNeeldleImageON;
        [SerializeField] public Needle oilHydraPressureNeeldleOFF;
        [SerializeField] public Image oilHydraPressureNeeldleImageOFF;
        [SerializeField] public Needle coolingLiqNeedleON;
        [SerializeField] public Image coolingLiqNeedleImageON;
        [SerializeField] public Needle coolingLiqNeedleOFF;
        [SerializeField] public Image coolingLiqNeedleImageOFF;
        [SerializeField] public Needle oilTempNeedleON;
        [SerializeField] public Image oilTempNeedleImageON;
        [SerializeField] public Needle oilTempNeedleOFF;
        [SerializeField] public Image oilTempNeedleImageOFF;
    }
}
