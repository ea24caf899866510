/*
 * Debugs the rearview cameras returned by the rearview service. For each camera it edits field of
 * view, stages near and far clip planes to apply on request, and opens a companion layers window
 * for one camera at a time. It can also turn all rearview cameras on or off, either directly or
 * through the frame rate service. DoStart snapshots the camera list and clip values once,
 * PrintWindow draws from that snapshot, and DoOnGUI shows the LayersWindow component whenever a
 * camera is selected for it.
 */
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityEngine.Assertions;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// This window allow the debug of rearview settings
    /// such as Field Of View, Near Clip and Far Clip of Cameras
    /// You can also enable/disable all rearview cameras 
    /// when the scenario is slow, this windows allow to disable
    /// everything rearview cameras quickly
    /// </summary>
    public class RearviewsWindow : BaseWindow
    {
        /// <summary>
        /// Zenject injection fields; they stay null if not bound, which PrintWindow checks before
        /// drawing anything else.
        /// </summary>
        [Inject] private IFrameRateService frameRateService = null;
        [Inject] private IRearviewService rearviewService = null;

        // Performance - Camera Layers
        private Camera cameraLayersInUse = null;
        /// <summary>
        /// Companion window added as a component in DoStart; SetCamera tells it which camera to
        /// show.
        /// </summary>
        private LayersWindow layersWindow;

        // Assets information
        private List<Camera> allCameras;

        // Window Calculation
        private Vector2 size = new Vector2(250, 350);
        private Vector2 scroll = Vector2.zero;

        // Near Clip Plane and Far Clip Plane can be set by user in the runtime
        private float[] nearClipPlane;
        /// <summary>
        /// Staged clip values indexed like allCameras; text edits change these, and the camera only
        /// receives them when Set is pressed.
        /// </summary>
        private float[] farClipPlane;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            layersWindow = gameObject.AddComponent<LayersWindow>();
            // The list is taken once, so cameras the service reports later are neither shown nor
            // toggled.
            allCameras = rearviewService.GetRearviewCameras();

            nearClipPlane = new float[allCameras.Count];
            farClipPlane = new float[allCameras.Count];
            for (int i = 0; i < allCameras.Count; i++)
            {
                nearClipPlane[i] = allCameras[i].nearClipPlane;
                farClipPlane[i] = allCameras[i].farClipPlane;
            }
        }

        protected override void DoOnGUI()
        {
            // Camera's implicit bool test is false for null, so the layers window only shows while
            // SwapCamera has selected a camera; its window id is offset from this window's own
            // index.
            if (cameraLayersInUse)
                layersWindow.Show(windowPosition, windowIndex + 101);
        }

        protected override void PrintWindow()
        {
            // Without either service the window shows only this label and skips the buttons and
            // the camera list.
            if (frameRateService == null || rearviewService == null)
            {
                GUILayout.Label("Services Not Found");
                return;
            }
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Enable FrameRateService"))
                frameRateService.EnableCameras(true);
            if (GUILayout.Button("Disable FrameRateService"))
                frameRateService.EnableCameras(false);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Enable Cameras"))
                EnableRearviewCameras(true);
            if (GUILayout.Button("Disable Cameras"))
                EnableRearviewCameras(false);
            GUILayout.EndHorizontal();

            scroll = GUILayout.BeginScrollView(scroll);
            for (int i = 0; i < allCameras.Count; i++)
            {
                GUILayout.BeginVertical(GUI.skin.box);
                GUILayout.BeginHorizontal();
                GUILayout.Label(allCameras[i].name);
                if (GUILayout.Button("Layers " + (IsThisCameraLayersOpen(i) ? "<<" : ">>")))
                    SwapCamera(i);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Field Of View: ");
                // Writes straight to the camera on each pass, within the slider's range of 1 to
                // 160.
                allCameras[i].fieldOfView = GUILayout.HorizontalSlider(allCameras[i].fieldOfView, 1, 160);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                // Shows the camera's live values, which differ from the text fields below until
                // Set is pressed.
                GUILayout.Label(string.Format("ClipPlanes: Near: {0} Far: {1}", allCameras[i].nearClipPlane, allCameras[i].farClipPlane));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Near: ");
                float near;
                // Text that does not parse as a float leaves the staged value unchanged, and the
                // field is redrawn from that value on the next pass.
                if (float.TryParse(GUILayout.TextArea(nearClipPlane[i].ToString()), out near))
                    nearClipPlane[i] = near;
                GUILayout.Label("Far: ");
                float far;
                if (float.TryParse(GUILayout.TextArea(farClipPlane[i].ToString()), out far))
                    farClipPlane[i] = far;
                if (GUILayout.Button("Set", GUILayout.Width(30)))
                {
                    // Both planes are applied together from the staged arrays.
                    allCameras[i].nearClipPlane = nearClipPlane[i];
                    allCameras[i].farClipPlane = farClipPlane[i];
                }
                GUILayout.EndHorizontal();
                GUILayout.EndVertical();
            }
            GUILayout.EndScrollView();
        }

        #region Methods

        private void EnableRearviewCameras(bool enable)
        {
            // Sets Camera.enabled on every camera in the DoStart snapshot.
            foreach (var camera in allCameras)
                camera.enabled = enable;
        }

        #region Camera Layers FUNCTIONS

        private bool IsThisCameraLayersOpen(int index)
        {
            return allCameras[index] == cameraLayersInUse;
        }

        private void SwapCamera(int index)
        {
            // Pressing the button of the camera already open closes the layers window; pressing
            // another camera's button switches the window to that camera, so at most one camera is
            // open at a time.
            if (IsThisCameraLayersOpen(index))
            {
                CloseLayersWindow();
                return;
            }

            cameraLayersInUse = allCameras[index];
            layersWindow.SetCamera(cameraLayersInUse);
        }

        private void CloseLayersWindow()
        {
            // Clearing the selection also stops DoOnGUI from showing the window.
            cameraLayersInUse = null;
            layersWindow.SetCamera(null);
        }

        #endregion 

        #endregion
    }
}
