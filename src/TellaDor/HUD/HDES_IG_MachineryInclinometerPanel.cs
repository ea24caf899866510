/*
 * Holds the inclinometer indicator image and its minimum and maximum circle positions as floats.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_MachineryInclinometerPanel : AbstractHComponentDescriptor
    {
        public Image Indicator;
        public float minCirclePosition;
        public float maxCirclePosition;
    }
}
