using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// RetarderLevels holds one image per bar.
    /// </summary>
    public class HDES_TP_Retarder : AbstractHComponentDescriptor
    {
        //Tag
        public Image RetarderLogo;

        //Images Bars
        public Image[] RetarderLevels;
        
        //Retarder torque
        public Image RetarderTorque;

        //Retarder text state
        public Text RetarderTextLevel;
    }
}
