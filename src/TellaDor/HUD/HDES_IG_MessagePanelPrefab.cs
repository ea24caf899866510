/*
 * Holds one message row's icon, message text and infraction time text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_MessagePanelPrefab : AbstractHComponentDescriptor
    {
        public Image icon;
        public Text message;
        public Text infractionTime;
    }
}
