/*
 * Holds arrays of infraction and error bar images, a counter Text for each array, and the
 * infraction panel object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_InfractionsBar : AbstractHComponentDescriptor
    {
        public Image[] infractionBars;
        public Text counterInfraction;
        public Image[] errorBars;
        public Text counterError;
        public GameObject InfractionPanel;

    }
}
