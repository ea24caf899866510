/*
 * Holds the control panel's full, day and night backgrounds and its central panels for bus and
 * truck.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_ControlPanel : AbstractHComponentDescriptor
    {
        public Image FullBackground;
        public Image DayBackground;
        public Image NightBackground;
        public Image CentralPanelBus;
        public Image CentralPanelTruck;
    }
}
