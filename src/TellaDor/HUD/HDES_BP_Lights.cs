/*
 * Descriptor with inspector-assigned images for the full beam lights and the left and right
 * blinkers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BP_Lights : AbstractHComponentDescriptor
    {
        [Header("Lights")]
        [SerializeField]
        public Image FullBeamLights;

        [SerializeField]
        public Image LeftBlinker;

        [SerializeField]
        public Image RightBlinker;
    }
}
