/*
 * Holds a single Slider reference for the heating control.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_GP_HeatingSlider : AbstractHComponentDescriptor
    {
        public Slider heatingSlider;
    }
}
