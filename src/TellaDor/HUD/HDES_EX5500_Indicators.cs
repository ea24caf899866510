/*
 * Descriptor with an Image array of indicator components and four FilledBars for oil pressure,
 * hydraulic oil pressure, cooling liquid and oil temperature. It also holds a fuel bar mask image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EX5500_Indicators : AbstractHComponentDescriptor
    {
        [SerializeField] public Image[] indicatorComponents;
        [SerializeField] public FilledBar oilPressureBar;
        [SerializeField] public FilledBar oilHydrPressureBar;
        [SerializeField] public FilledBar coolingLiqBar;
        [SerializeField] public FilledBar oilTemperatureBar;

        [SerializeField] public Image fuelBarMask;
    }
}
