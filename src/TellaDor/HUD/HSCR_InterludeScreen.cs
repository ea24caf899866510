/*
 * Screen with message forwarding that always shows the monitor background using
 * "mat_background_lines"; its ShowScreen only calls the base.
 */
using TellaDor.Simulator.Flow;

namespace TellaDor.HUD
{
	public class HSCR_InterludeScreen : AbstractHScreenWithMessagingSupport {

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
            return "mat_background_lines";
        }
    }
}
