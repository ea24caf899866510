/*
 * References a dynamic panel with its toggle and a list of static panels, each entry pairing a
 * HUDVehicleData.PanelType with a CanvasGroup. The list starts empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_HudVehicleDataPanels : AbstractHComponentDescriptor
    {

        public GameObject DynamicPanel;
        public Toggle DynamicToggle;

        [ElementTitleAttribute("PanelType")]
        public List<PanelsToInstantiate> StaticPanels= new List<PanelsToInstantiate>();

        [System.Serializable]
        public class PanelsToInstantiate
        {
            public HUDVehicleData.PanelType PanelType;
            public CanvasGroup CanvasGroup;
        }

    }
}
