/*
 * Three selectables for difficult, immediate and easy obstacle distance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_DistanceObstacles : AbstractHComponentDescriptor
    {
        public Selectable difficultDistanceButton;
        public Selectable immediateDistanceButton;
        public Selectable easyDistanceButton;
    }
}
