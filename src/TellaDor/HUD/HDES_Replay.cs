/*
 * Replay controls descriptor: a slider, two texts, and separate play and pause HEventButtons whose
 * click events callers can subscribe to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_Replay : AbstractHComponentDescriptor
    {
        public HSlider slider;
        public Text labelInformation;
        public HEventButton playButton;
        public HEventButton pauseButton;
        public Text replayTime;
    }
}
