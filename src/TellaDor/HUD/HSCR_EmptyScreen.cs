/*
 * Inert screen that overrides the lifecycle with empty methods. No descriptors are gathered, no
 * components are built, registered or hidden, and stacking leaves selection and any CanvasGroup
 * alone.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HSCR_EmptyScreen : AbstractHScreen
    {
        /// <summary>
        /// Returns null here, so this screen offers no object for default selection.
        /// </summary>
        public override GameObject defaultSelectedObjectInScreen
        {
            get
            {
                return null;
            }
        }

        public override GameObject lastSelectedObjectInScreen
        {
            get
            {
                return null;
            }
        }

        public override void InitializeScreen()
        {
          
        }

        public override void ShowScreen(object screenData)
        {
            //Do Nothing
        }

        public override void HideScreen()
        {
            //Do nothing
        }

        public override void GoBack()
        {
            //Do Nothing
        }

        public override void GoFront()
        {
            //Do Nothing
        }

        [System.Obsolete]
        public override bool MustShowStudentInfo()
        {
            return false;
        }

        public override bool MustShowMonitorBackground()
        {
            return true;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }

        /// <summary>
        /// Components are dropped, so the registry stays null.
        /// </summary>
        public override void RegisterComponent(IHComponent component)
        {
        }

        /// <summary>
        /// Fixed to monitor 1, so the base configuration lookup is not used.
        /// </summary>
        public override int GetMonitorIndexForThisScreen()
        {
            return 1;
        }
    }
}
