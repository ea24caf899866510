/*
 * Screen whose monitor background follows the public showMonitor field, with the "mat_background"
 * material.
 */
namespace TellaDor.HUD{
	public class HSCR_Empty : AbstractHScreen {

        public bool showMonitor;

        public override bool MustShowMonitorBackground()
        {
            return showMonitor;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
    }
}
