/*
 * Edits one rendering width and height per connected display, then activates every display at the
 * entered sizes. DoStart captures each display's current rendering size and the full-screen state.
 * PrintWindow edits those copies, and Set Resolution applies them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// DEPRECATED
    /// </summary>
    public class ResolutionWindow : BaseWindow
    {
        private List<Vector2> resolutions = new List<Vector2>();
        private Vector2 size = new Vector2(200, 500);

        /// <summary>
        /// Toggle state, seeded from Screen.fullScreen in DoStart.
        /// </summary>
        private bool fullScreen = false;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            // One entry per display, in Display.displays order; SetResolution relies on this order
            // to pair each entry with its display.
            for (int i = 0; i < Display.displays.Length; i++)
                resolutions.Add(new Vector2(
                    Display.displays[i].renderingWidth,
                    Display.displays[i].renderingHeight
                ));

            fullScreen = Screen.fullScreen;
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginVertical();
            for (int i = 0; i < resolutions.Count; i++)
            {
                var res = resolutions[i];
                GUILayout.BeginHorizontal(GUI.skin.box);
                GUILayout.Label("Width: ");
                int width;
                // Text that does not parse as an integer, such as "12a", leaves that component
                // unchanged.
                if (int.TryParse(GUILayout.TextArea(res.x.ToString()), out width))
                    res.x = width;
                GUILayout.Label("Height: ");
                int height;
                if (int.TryParse(GUILayout.TextArea(res.y.ToString()), out height))
                    res.y = height;
                GUILayout.EndHorizontal();
                // Vector2 is a struct, so the edited copy must be stored back for the change to
                // last.
                resolutions[i] = res;
            }

            fullScreen = GUILayout.Toggle(fullScreen, "FullScreen");
            if (GUILayout.Button("Set Resolution"))
                SetResolution();

            GUILayout.EndVertical();
        }

        private void SetResolution()
        {
            for (int i = 0; i < Display.displays.Length; i++)
                Display.displays[i].Activate((int)resolutions[i].x, (int)resolutions[i].y, 50);
        }
    }
}
