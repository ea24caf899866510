/*
 * Descriptor for the speed mode panel: auto retard, off and auto cruise images with their
 * preselected variants, the retarder icon, km/h texts and the target speed text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EH5000_AutoSpeedMode : AbstractHComponentDescriptor
    {
        [Header("Speed Mode")]
        public Image AutoRetard;
        public Image Off;
        public Image AutoCruise;
        public Image AutoCruisePreselected;
        public Image AutoRetardPreselected;

        [Header("Retarder Icon")]
        public Image RetarderIcon;

        [Header("Target Speed")]
        public Text[] KmPerHourIconsInPanel;

        public Text TargetSpeed;
    }
}
