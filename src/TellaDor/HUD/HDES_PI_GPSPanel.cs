/*
 * GPS panel references: the background object, root RectTransform, canvas and camera, the player
 * icon, and zoom-in and zoom-out buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_GPSPanel : AbstractHComponentDescriptor
    {
        public GameObject gpsBackground;
        public RectTransform gpsRootPanel;
        public Canvas gpsCanvas;
        public Camera gpsCamera;

        //player icon references
        public Image playerIcon;
        public Button zoomIn;
        public Button zoomOut;
    }
}
