/*
 * Screen fixed to monitor 3, without a monitor background, reporting "mat_background" as its
 * material name.
 */
namespace TellaDor.HUD
{
    public class HSCR_InGamePOScreen : AbstractHScreen
    {
        public override int GetMonitorIndexForThisScreen()
        {
            return 3;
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
