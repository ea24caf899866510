/*
 * Screen fixed to monitor 2 without a monitor background, reporting "mat_background_lines" as its
 * material name.
 */
namespace TellaDor.HUD
{
    public class HSCR_ReplayButtonsScreen : AbstractHScreen
    {
        public override int GetMonitorIndexForThisScreen()
        {
            return 2;
        }

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background_lines";
        }
    }
}
