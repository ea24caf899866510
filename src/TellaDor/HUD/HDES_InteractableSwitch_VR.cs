/*
 * Adds ActionOff, the Rewired action that the switch component drives opposite to isOn.
 */
using Rewired;
using Sirenix.OdinInspector;

namespace TellaDor.HUD
{
    public class HDES_InteractableSwitch_VR : HDES_InteractableButton_VR
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int ActionOff = 1;
    }
}
