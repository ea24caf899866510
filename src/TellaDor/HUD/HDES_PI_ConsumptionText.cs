/*
 * Holds the current and average consumption texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_ConsumptionText : AbstractHComponentDescriptor
    {
        public Text CurrentConsumptionText;
        public Text AVGConsumptionText;
    }
}
