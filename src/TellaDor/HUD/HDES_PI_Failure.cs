using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Instructor failure controls: one restore button plus one selectable for each breakdown.
    /// </summary>
    public class HDES_PI_Failure : AbstractHComponentDescriptor
    {
        public BreakdownSelectable restoreButton;
        //all the selctable for al the breakdowns
        public List<BreakdownSelectable> BreakdownSelectables;
    }
}
