/*
 * Descriptor for the simulator replays screen: a VerticalLayoutGroup grid, back and update
 * buttons, and texts for the serial number and IP.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_SimulatorReplays : AbstractHComponentDescriptor
    {
        //Empty GameObject
        public VerticalLayoutGroup Grid;

        //hud_replays_cerberus_button_back
        public Button BackButton;

        //hud_replays_cerberus_button_deconnect
        public Button UpdateButton;

        // hud_replays_cerberus_text_PI_SerialNumberValue
        public Text SerialNumberText;

        // hud_replays_cerberus_text_PI_IPValue
        public Text SimulatorPIText;
    }
}
