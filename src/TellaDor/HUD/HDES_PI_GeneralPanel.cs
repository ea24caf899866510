/*
 * Holds the general panel's title Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_GeneralPanel : AbstractHComponentDescriptor
    {
        public Text Title;
    }
}
