/*
 * Screen fixed to monitor 1, without a monitor background, reporting "mat_background" as its
 * material name.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_InGamePIScreen : AbstractHScreen
    { 

        public override int GetMonitorIndexForThisScreen()
        {
            return 1;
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
