/*
 * Parking-sensor references: left and right sensor images, a TextMeshPro label, and three
 * CanvasGroups for body, header and panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TellaDor.HUD
{
    public class HDES_IG_ParkingSensorPanel : AbstractHComponentDescriptor
    {
        public Image LeftSensorImage;
        public Image RightSensorImage;

        public TMP_Text ParkingSensorText;

        //Canvas
        public CanvasGroup ParkingSensorBody;
        public CanvasGroup ParkingSensorHeader;
        public CanvasGroup ParkingSensorPanel;
    }
}
