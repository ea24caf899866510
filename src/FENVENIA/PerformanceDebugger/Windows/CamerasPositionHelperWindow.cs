/*
 * Standalone MonoBehaviour that collects one camera per target display and draws a side window
 * listing them, with an Export button that writes their settings to a CSV file. AddCamera stores
 * cameras keyed by display, so a later camera for the same display replaces the earlier one. Show
 * places the window beside a parent rectangle and must be called during GUI drawing, because it
 * uses GUI.Window. Export writes one row per stored camera to the first unused numbered file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class CamerasPositionHelperWindow : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Width of the side window; its height follows the parent.
        /// </summary>
        private float xSize = 200f;

        #endregion

        #region Public Methods

        public void AddCamera(Camera camera)
        {
            cameras[camera.targetDisplay] = camera;
            // Flags unsaved changes until the next Export overwrites the message.
            feedbackText = "Modified, should export!";
        }

        public void Show(Rect parentRect, int windowIndex)
        {
            // Docks to the right edge of the parent. A parent at (10, 20, 300, 400) gives (310,
            // 20, 200, 400).
            windowPosition = new Rect(parentRect.x + parentRect.width, parentRect.y, xSize, parentRect.height);
            windowPosition = GUI.Window(windowIndex, windowPosition, PrintWindow, "Cameras to Export");
        }

        #endregion

        #region Private Variables

        private Rect windowPosition;
        private Vector2 scrollPosition;
        private string feedbackText = "";

        /// <summary>
        /// Keyed by targetDisplay, so it holds at most one camera per display.
        /// </summary>
        private Dictionary<int, Camera> cameras = new Dictionary<int, Camera>();

        #endregion

        #region Private Methods

        void PrintWindow(int id)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            
            foreach (var cam in cameras.Values)
            {
                GUILayout.Label($"Display{cam.targetDisplay} - {cam.name}");
            }
            
            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            GUILayout.Label(feedbackText);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Export"))
            {
                Export();
            }
            GUILayout.EndHorizontal();
        }

        private void Export()
        {
            int counter = 0;
            string path = Application.dataPath + "/../Temp/CamerasConfig";
            // Picks the first free number. If CamerasConfig0.csv and CamerasConfig1.csv exist
            // under the project's Temp folder, the file becomes CamerasConfig2.csv.
            while (File.Exists((path + counter).AddExtension("csv")))
            {
                counter++;
            }
            path = (path + counter).AddExtension("csv");

            using (TextWriter writer = new StreamWriter(path))
            {
                foreach (int id in cameras.Keys)
                {
                    Vector3 localPosition = cameras[id].transform.localPosition;
                    Vector3 localEuler = cameras[id].transform.localEulerAngles;
                    // Semicolon-separated columns: display, field of view, local position x y z,
                    // local Euler angles x y z. The numbers are formatted with the writer's
                    // current culture.
                    writer.WriteLine("{0};{1};{2};{3};{4};{5};{6};{7}", id, cameras[id].fieldOfView, localPosition.x, localPosition.y, localPosition.z, localEuler.x, localEuler.y, localEuler.z);
                }
            }

            feedbackText = "CamerasConfig" + counter + " Exported";
        }

        private void OnDestroy()
        {
            cameras.Clear();
            // Setting the dictionary to null after clearing means any AddCamera call after
            // destruction fails.
            cameras = null;
        }
        #endregion
    }
}
