/*
 * Descriptor collecting Image references for transfer modes, the differential, four wheels and two
 * blocks, each assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PP_Indicators : AbstractHComponentDescriptor
    {
        public Image Transfer2H;
        public Image Transfer4H;
        public Image Transfer4L;
        public Image Differential;

        public Image WheelFR;
        public Image WheelFL;

        public Image WheelBR;
        public Image WheelBL;

        public Image Block1;
        public Image Block2;
    }
}
