/*
 * Screen whose monitor background follows the public showMonitor field, using "mat_background".
 */
namespace TellaDor.HUD{
	public class HSCR_SessionTimeScreen : AbstractHScreen {

        public bool showMonitor;

        public override bool MustShowMonitorBackground()
        {
            return this.showMonitor;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
    }
}
