/*
 * Holds the Inspector-assigned images for three wheel modes and a rotation dial.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_FennorioLSP_WheelModeInfo : AbstractHComponentDescriptor
    {
        public Image Wheel360;
        public Image Wheel180Forward;
        public Image Wheel180Reverse;
        public Image RotationDial;
    }
}
