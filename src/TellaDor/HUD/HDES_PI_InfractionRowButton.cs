/*
 * Descriptor for one infraction row: an icon, message and time texts, and its Button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_InfractionRowButton : AbstractHComponentDescriptor
    {
        public Image icon;
        public Text message;
        public Text infractionTime;
        public Button button;
    }
}
