/*
 * Holds one UnitsDisplay reference for the speed readout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_GP_SpeedDisplay : AbstractHComponentDescriptor
    {
        public UnitsDisplay velocity;
    }
}
