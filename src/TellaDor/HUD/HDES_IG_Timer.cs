/*
 * Holds the timer's TextMeshPro text reference.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_Timer : AbstractHComponentDescriptor
    {
        public TMPro.TMP_Text TimerText;
    }
}
