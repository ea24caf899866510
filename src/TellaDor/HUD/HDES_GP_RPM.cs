/*
 * Holds the Needle reference for the RPM gauge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_GP_RPM : AbstractHComponentDescriptor
    {
        public Needle RPMNeedle;
    }
}
