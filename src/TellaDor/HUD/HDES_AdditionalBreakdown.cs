/*
 * Breakdown descriptor extended with two image references beyond those of HDES_Breakdown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_AdditionalBreakdown : HDES_Breakdown
    {
        public Image AdditionalInfoFrame;
        public Image LockedDoors;
    }
}
