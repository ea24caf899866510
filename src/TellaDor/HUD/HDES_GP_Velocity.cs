/*
 * Holds the Needle reference for the velocity gauge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_GP_Velocity : AbstractHComponentDescriptor
    {
        public Needle VelocityNeedle;
    }
}
