/*
 * For each of mirror, windshield and aux heating, holds an image, an icon image and a toggle, nine
 * references in all.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_LMVHeating : AbstractHComponentDescriptor
    {
        public Image mirrorHeatingImage;
        public Image windshieldHeatingImage;
        public Image auxHeatingImage;
        public Image mirrorHeatingIcon;
        public Image windshieldHeatingIcon;
        public Image auxHeatingIcon;
        public Toggle mirrorHeatingToogle;
        public Toggle windshieldHeatingToogle;
        public Toggle auxHeatingToogle;
    }
}
