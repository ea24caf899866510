/*
 * Holds the Inspector-assigned UI references for a fork info panel: icons, masks and bars for
 * speed and lifter, mass and millimeter masks, three texts and a minimum height.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_FennorioLSP_ForkInfo : AbstractHComponentDescriptor
    {
        public Image SpeedIcon;
        public Image LifterIcon;
        public Image SpeedMask;
        public Image SpeedBar;
        public Image LifterMask;
        public Image LifterBar;
        public Image MassMask;
        public Image MilimetersMask;
        public Text MassText;
        public Text LiftText;
        public Text SuccessfullLoadsText;
        public int MinHeightShowed;
    }
}
