/*
 * Holds the indication's image and text and a CanvasGroup for the indication body.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_IndicationsPanel : AbstractHComponentDescriptor
    {
        public Image indicationImage;
        public Text indicationText;
        public CanvasGroup indicationBody;
    }
}
