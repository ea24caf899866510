/*
 * Gear display descriptor: a mode Text and big and little LedGearText painters.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_Gear : AbstractHComponentDescriptor
    {
        public Text Mode;
        //Painters
        public LedGearText BigGears;
        public LedGearText LittleGears;
    }
}
