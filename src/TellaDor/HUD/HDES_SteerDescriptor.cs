/*
 * Steer descriptor that adds a left fill image beside the inherited FillImage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_SteerDescriptor : HDES_PedalDescriptor
    {
        public Image FillImageLeft;

    }
}
