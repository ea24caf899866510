/*
 * Descriptor pairing an Image array with a SetableSlider for each of water temperature, oil
 * pressure, oil temperature and fuel level. The array lengths come from the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics.UI;

namespace TellaDor.HUD
{
    public class HDES_EH5000_Indicators : AbstractHComponentDescriptor
    {
        [SerializeField] public Image[] waterTempBar;
        [SerializeField] public SetableSlider waterTemperatureSlider;
        [SerializeField] public Image[] oilPressureBar;
        [SerializeField] public SetableSlider oilPressureSlider;
        [SerializeField] public Image[] oilTemperatureBar;
        [SerializeField] public SetableSlider oilTemperatureSlider;
        [SerializeField] public Image[] fuelLevelBar;
        [SerializeField] public SetableSlider fuelLevelSlider;
    }
}
