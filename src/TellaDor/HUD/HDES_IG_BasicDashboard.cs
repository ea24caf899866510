/*
 * Dashboard references: two gear displays, UnitsDisplays for velocity and rpm, and the retarder's
 * Text with its CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_BasicDashboard : AbstractHComponentDescriptor
    {
        public LedGearTMPText gears;
        public LedGearTMPText littleGear;
        public UnitsDisplay velocity;
        public UnitsDisplay rpm;
        public Text RetarderText;
        public CanvasGroup RetarderCanvas;
    }
}
