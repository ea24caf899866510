/*
 * Holds an info Text and its GameObject, the PlayVlc field, and a camera switch as an off Button
 * plus an on Image.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TellaDor.HUD
{
    public class HDES_PI_CamStreamingAndBrowser : AbstractHComponentDescriptor
    {
        public UnityEngine.UI.Text infoText;
        public GameObject infoGO;
        public PlayVLC PlayVlc;
        public Button foscamButtonOff;
        public Image foscamButtonOn;
    }
}
