using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Lists the debugger's windows by category, as the debugger's menu offers them.
    /// </summary>
    public class HelpWindow : BaseWindow
    {
        private Vector2 _scroll;

        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 400);
        }

        protected override void PrintWindow()
        {
            _scroll = GUILayout.BeginScrollView(_scroll);
            // Each category is drawn as a boxed header.
            foreach (WindowsID.Category category in System.Enum.GetValues(typeof(WindowsID.Category)))
            {
                GUILayout.Label(category.ToString(), GUI.skin.box);
            }
            foreach (WindowsID.Id id in System.Enum.GetValues(typeof(WindowsID.Id)))
            {
                // Each id is shown with its number padded to two digits, so 7 appears as "07".
                GUILayout.Label(((int)id).ToString("00") + "  " + id);
            }
            GUILayout.EndScrollView();
        }
    }
}
