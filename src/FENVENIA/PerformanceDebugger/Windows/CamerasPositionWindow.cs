/*
 * Lists the cameras Unity reports as enabled and lets each one's field of view, local position and
 * local rotation be edited live. The camera list and the expanded/collapsed flags are parallel
 * arrays that are rebuilt together on reload. Each camera row can hand its camera to a helper
 * window. This window creates the helper at start and draws it beside itself on every GUI pass.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class CamerasPositionWindow : BaseWindow
    {
        private Vector2 size = new Vector2(400f, 250f);
        /// <summary>
        /// Snapshot of Camera.allCameras taken at reload and not refreshed on its own, so cameras
        /// enabled later appear only after Reload Cameras.
        /// </summary>
        private Camera[] allCameras;

        /// <summary>
        /// One expanded flag per entry of allCameras, sharing its indexes.
        /// </summary>
        private bool[] camerasFoldouts;
        private Vector2 scrollPosition = Vector2.zero;

        private CamerasPositionHelperWindow helperWindow;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            this.helperWindow = this.gameObject.AddComponent<CamerasPositionHelperWindow>();
            ReloadCameras();
        }

        protected override void DoOnGUI()
        {            
            // The helper shares this window's position and takes an index 200 above it, so the two
            // windows get different indexes.
            this.helperWindow.Show(this.windowPosition, this.windowIndex + 200);
        }

        protected override void PrintWindow()
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            for (int i = 0; i < allCameras.Length; i++)
            {
                // A camera destroyed since the last reload compares equal to null and is skipped,
                // which keeps indexes aligned with the flags array.
                if (allCameras[i] != null)
                {
                    PrintCamera(i);
                }
            }

            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Reload Cameras"))
            {
                ReloadCameras();
            }
            GUILayout.EndHorizontal();
        }

        private void PrintCamera(int index)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(camerasFoldouts[index] ? "▼" : "▶", GUILayout.Width(25)))
            {
                camerasFoldouts[index] = !camerasFoldouts[index];
            }
            GUILayout.Label(BuildCameraName(index));

            if (GUILayout.Button("Use to Export"))
            {
                helperWindow.AddCamera(allCameras[index]);
            }
            GUILayout.EndHorizontal();

            // Collapsed rows stop here, after the horizontal group is already closed, so layout
            // groups stay balanced.
            if (!camerasFoldouts[index])
            {
                return;
            }

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Display: {allCameras[index].targetDisplay}");
            GUILayout.EndHorizontal();

            allCameras[index].fieldOfView = PrintFloat("Field of View", allCameras[index].fieldOfView, 0.5f, true);
            allCameras[index].transform.localPosition = PrintVector3("Position", allCameras[index].transform.localPosition, 0.1f);
            // Angles are read back from localEulerAngles, which Unity reports in the 0..360 range,
            // so an entry of -10 shows as 350 on the next pass.
            allCameras[index].transform.localRotation = Quaternion.Euler(PrintVector3("Rotation", allCameras[index].transform.localEulerAngles, 0.5f));
        }

        private void ReloadCameras()
        {
            allCameras = Camera.allCameras;
            // A fresh array, so every camera starts collapsed after a reload.
            camerasFoldouts = new bool[allCameras.Length];
        }

        private string BuildCameraName(int index)
        {
            var transform = allCameras[index].gameObject.transform.parent;
            // For a camera Main under a parent Rig on display 0 this gives Rig.Main.D0; with no
            // parent the result starts with the dot, as .Main.D0.
            return $"{(transform != null ? transform.name : string.Empty)}.{allCameras[index].name}.D{allCameras[index].targetDisplay}";
        }

        private void OnDestroy()
        {
            allCameras = null;
            camerasFoldouts = null;
        }
    }
}
