/*
 * Descriptor holding three inspector-assigned images: slow mode, fast mode and the BlockArm
 * indicator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BHP_SpecialFunctions : AbstractHComponentDescriptor
    {
        [SerializeField]
        public Image SlowMode;
        [SerializeField]
        public Image FastMode;
        [SerializeField]
        public Image BlockArm;
    }
}
