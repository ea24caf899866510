/*
 * Holds the single Text that shows the gear.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_GearText : AbstractHComponentDescriptor
    {
        public Text GearText;

    }
}
