/*
 * Holds the slope info object and the slope sign object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_SlopePanel : AbstractHComponentDescriptor
    {
        public GameObject INFSlope;
        public GameObject SlopeSign;
    }
}
