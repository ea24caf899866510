/*
 * Descriptor with slow and fast mode images and a float threshold defaulting to 0.5, described by
 * its tooltip.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BDZP_RabbitTurtleMode : AbstractHComponentDescriptor
    {
        public Image SlowMode;
        public Image FastMode;

        [Tooltip("Velocidad en kph a partir de la que se pasa al rabbit")]
        public float switchModeRatio = 0.5f;
    }
}
