/*
 * Descriptor with status and hover images, off and on sprites, a current Status and an isOn flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EX5500_VR1 : AbstractHComponentDescriptor
    {
        public Image imageStatus;
        public Image imageHover;

        public Sprite spriteOff;
        public Sprite spriteOn;

        public Status currentStatus;
        public bool isOn;
    }
}
