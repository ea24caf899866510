/*
 * Holds the brake-assistant image and five colour settings, with no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BrakeAssistant : AbstractHComponentDescriptor
    {
        public Image BrakeAssistant;

        //brake Colors
        public Color DefaultColor;
        public Color GreenColor;
        public Color YellowColor;
        public Color OrangeColor;
        public Color RedColor;
    }
}
