/*
 * Descriptor for the simulator sessions screen: a layout grid plus local replay and shutdown
 * buttons.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_SimulatorSessions : AbstractHComponentDescriptor
    {
        //Empty GameObject
        public VerticalLayoutGroup Grid;

        public Button LocalReplayButton;

        public Button ShutdownButton;
    }
}
