/*
 * A HUD confirmation screen whose monitor background is switched from the inspector and which uses
 * the mat_background material.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HSCR_ExerciseConfirmation : AbstractHScreen
    {

        /// <summary>
        /// Returned by MustShowMonitorBackground; false by default.
        /// </summary>
        public bool ShowMonitorBackground = false;

        public override void ShowScreen(object screenData)
        {
            base.ShowScreen(screenData);
        }

        public override bool MustShowMonitorBackground()
        {
            return ShowMonitorBackground;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
    }
}
