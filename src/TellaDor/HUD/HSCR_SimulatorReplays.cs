/*
 * Screen fixed to monitor 1 whose background follows the public showMonitor field, off by default,
 * with "mat_background".
 */
namespace TellaDor.HUD{
	public class HSCR_SimulatorReplays : AbstractHScreen {

        public bool showMonitor = false;

        public override bool MustShowMonitorBackground()
        {
            return showMonitor;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }

        public override int GetMonitorIndexForThisScreen()
        {
            return 1;
        }
    }
}
