/*
 * Clutch pedal descriptor that adds a Panel GameObject to the inherited pedal fields.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_ClutchDescriptor : HDES_PedalDescriptor
    {
        public GameObject Panel;
    }
}
