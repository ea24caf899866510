/*
 * Descriptor with low, neutral and high transmission Toggles, plus images for the mode, its icon
 * and the transfer box neutral state.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_TransferBox : AbstractHComponentDescriptor
    {
        public Toggle TransmissionLowToggle;
        public Toggle TransmissionNeutralToggle;
        public Toggle TransmissionHighToggle;
        public Image TrasmissionModImage;
        public Image TrasmissionModIcon;
        public Image TransferBoxNeutralImage;
    }
}
