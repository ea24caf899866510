/*
 * Instructor panel references: two gear displays, a velocity UnitsDisplay and the hand-brake
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_InstructorPanel : AbstractHComponentDescriptor
    {
        public LedGearTMPText gears;
        public LedGearTMPText littleGear;
        public UnitsDisplay velocity;

        public Image handBrake;
    }
}
