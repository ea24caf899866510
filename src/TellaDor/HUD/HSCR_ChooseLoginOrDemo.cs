/*
 * Screen whose monitor background is switched by the public ShowMonitorBackground field, using the
 * "mat_background_lines" material.
 */
using TellaDor.Services;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_ChooseLoginOrDemo : AbstractHScreen
    {
        public bool ShowMonitorBackground;

        public override bool MustShowMonitorBackground()
        {
            return ShowMonitorBackground;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background_lines";
        }
    }
}
