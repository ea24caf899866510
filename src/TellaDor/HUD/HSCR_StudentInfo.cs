using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// HUD Screen en el que simplemente mostramos alguna informacion para el usuario
    /// </summary>
    public class HSCR_StudentInfo : AbstractHScreen
    {
        public override void ShowScreen(object screenData)
        {
            base.ShowScreen(screenData);
        }

        public override bool MustShowMonitorBackground()
        {
            return true;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
    }
}
