/*
 * Descriptor for the RPM display: mask and icon images, km/h text labels, and maxRPMValue
 * defaulting to 125.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EH5000_RPM : AbstractHComponentDescriptor
    {
        [Header("RPM")]
        [SerializeField] public Image RPMMask;
        [SerializeField] public Image RPMIcon;
        [SerializeField] public Text[] kmPerHourImages;

        public float maxRPMValue = 125;
    }
}
