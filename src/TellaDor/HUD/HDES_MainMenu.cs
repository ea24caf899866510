/*
 * Descriptor holding three main menu entries as Selectable, so any selectable control type can
 * fill them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_MainMenu : AbstractHComponentDescriptor
    {
        public Selectable FreePracticeSelectable;
        public Selectable TeachingPlanSelectable;
        public Selectable DisconnectSelectable;
    }
}
