/*
 * Screen whose monitor background follows the public ShowMonitorBackground field, using
 * "mat_background_lines".
 */
namespace TellaDor.HUD
{
    public class HSCR_FreePractice : AbstractHScreen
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
