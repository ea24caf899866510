/*
 * Descriptor with heat and bar Needles and, for oil and for battery, an Image array of levels plus
 * a logo Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_PressionHeatBatteryOthers : AbstractHComponentDescriptor
    {
        public Needle HeatNeedle;

        public Needle BarNeedle;

        public Image[] OilOKLevel;

        public Image[] BatteryOkLevel;

        public Image OilOkLogo;
        public Image BatteryOkLogo;
    }
}
