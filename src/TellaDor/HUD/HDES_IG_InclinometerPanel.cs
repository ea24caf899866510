/*
 * Holds the pitch and roll images of the inclinometer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_InclinometerPanel : AbstractHComponentDescriptor
    {
        public Image Pitching;
        public Image Rolling;
    }
}
