/*
 * Screen fixed to monitor 0 without a monitor background, reporting "mat_background" as its
 * material name.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_TelemetryAndCamScreen : AbstractHScreen
    {

        public override int GetMonitorIndexForThisScreen()
        {
            return 0;
        }

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
    }
}
