/*
 * Descriptor for differential locks at the forward, long and rear positions. Each position has a
 * Toggle, an Image and an icon Image, all set in the inspector.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_DifferentialLock : AbstractHComponentDescriptor
    {
        public Toggle DiffLockForwardToogle;
        public Image DiffLockForwardImage;
        public Image DiffLockForwardIcon;

        public Toggle DiffLockLongToogle;
        public Image DiffLockLongImage;
        public Image DiffLockLongIcon;

        public Toggle DiffLockRearToogle;
        public Image DiffLockRearImage;
        public Image DiffLockRearIcon;
    }
}
