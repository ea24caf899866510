/*
 * Holds the infractions text object, the scroll view content, and two Text pairs for efficiency
 * and security points.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_InfractionsTable : AbstractHComponentDescriptor
    {
        public GameObject infractionsTextGO;
        public GameObject scrollViewContent;
        public Text efficiencyPoints;
        public Text securitypoints;
        public Text efficiencyPointsText;
        public Text securityPointsText;
    }
}
