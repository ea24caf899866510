/*
 * Descriptor holding the neutral indicator Image and the GearsText label, both assigned in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BP_Gear : AbstractHComponentDescriptor
    {
        [Header("Gear")]
        [SerializeField]
        public Image Neutral;

        [SerializeField]
        public Text GearsText;
    }
}
