/*
 * Descriptor holding a TextMeshPro timer text and its Canvas.
 */
using UnityEngine;
using TMPro;

namespace TellaDor.HUD
{
    public class HDES_SessionTimer : AbstractHComponentDescriptor
    {
        public TMP_Text TimerText;
        public Canvas canvas;
    }
}
