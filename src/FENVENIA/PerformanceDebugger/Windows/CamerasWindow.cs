/*
 * Shows every enabled camera as a collapsible row for live edits: enabled state, target display,
 * stereo eye, HDR, occlusion culling, field of view, clip planes, a hand-built perspective
 * projection and, where present, the post-process antialiasing mode. Per-camera state lives in
 * arrays that share the camera list's indexes, and ReloadCameras rebuilds them all together. Clip
 * plane and projection values are typed into staging arrays and reach the camera only when Set is
 * pressed. One camera at a time can be linked to a layers window created at start;
 * cameraLayersInUse records that camera, and a reload unlinks it because indexes shift. Other
 * buttons disable all cameras, toggle the GUI service object and switch post-processing on or off.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class CamerasWindow : BaseWindow
    {
        private Vector2 size = new Vector2(400f, 250f);
        private Vector2 scrollPosition = Vector2.zero;
        private Camera[] allCameras;

        private bool[] camerasFoldouts;
        /// <summary>
        /// Staged near/far values edited in the text areas; they are seeded from the camera on
        /// reload and pushed to it only by Set.
        /// </summary>
        private float[] nearClipPlane;
        private float[] farClipPlane;

        /// <summary>
        /// Staged inputs for Matrix4x4.Perspective, seeded from the camera's own near plane, far
        /// plane, field of view and aspect.
        /// </summary>
        private float[] expNearClipPlane;
        private float[] expFarClipPlane;
        private float[] expFov;
        private float[] expAspect;
        

        /// <summary>
        /// PostProcessLayer per camera index, null for cameras without one; fetched at reload.
        /// </summary>
        private PostProcessLayer[] postLayers;
        /// <summary>
        /// Camera whose layers are shown, or null while the layers window is closed.
        /// </summary>
        private Camera cameraLayersInUse;
        private PseudoSimescarGUIService guiService;
        private LayersWindow layersWindow;
        /// <summary>
        /// First PostProcessVolume found; it is looked up lazily and kept.
        /// </summary>
        private PostProcessVolume postVolume;
        private string[] antialiasingNames;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            antialiasingNames = System.Enum.GetNames(typeof(PostProcessLayer.Antialiasing));
            // Added before the reload below, because ReloadCameras calls CloseLayersWindow, which
            // uses this component.
            this.layersWindow = this.gameObject.AddComponent<LayersWindow>();
            ReloadCameras();

        }
        protected override void DoOnGUI()
        {
            // The layers window is drawn only while a camera is linked; a linked camera that has
            // since been destroyed also compares equal to null here.
            if (this.cameraLayersInUse == null)
            {
                return;
            }

            if(this.cameraLayersInUse)
            {
                // Same position as this window, with the index offset by 101 so the two differ.
                this.layersWindow.Show(this.windowPosition, this.windowIndex + 101);
            }
        }

        protected override void PrintWindow()
        {
            
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            
            for (int i = 0; i < allCameras.Length; i++)
            {
                // Destroyed cameras compare equal to null and are skipped, so indexes stay aligned
                // with the per-camera arrays.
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
            if (GUILayout.Button("Disable Cameras"))
            {
                DisableCameras();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Disable GUI"))
            {
                // The lookup is cached because FindObjectOfType skips inactive objects, so once
                // Disable GUI deactivates the object, Enable GUI can reach it only through this
                // field.
                if (guiService == null) guiService = GameObject.FindObjectOfType<PseudoSimescarGUIService>();
                guiService.gameObject.SetActive(false);
            }
            if (GUILayout.Button("Enable GUI"))
            {
                if (guiService == null) guiService = GameObject.FindObjectOfType<PseudoSimescarGUIService>();
                guiService.gameObject.SetActive(true);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Enable PostProcess"))
            {
                EnablePostProccesing(true);
            }
            if (GUILayout.Button("Disable PostProcess"))
            {
                EnablePostProccesing(false);
            }
            GUILayout.EndHorizontal();

        }

        /// <summary>
        /// Switches the one cached volume and every per-camera layer collected at the last reload;
        /// entries whose layer is missing or destroyed are skipped.
        /// </summary>
        private void EnablePostProccesing(bool set)
        {
            ReloadPostProcess();
            if(postVolume != null)
            {
                postVolume.enabled = set;
            }

            foreach(var layer in postLayers)
            {
                if (layer != null)
                {
                    layer.enabled = set;
                }
            }
        }

        private void ReloadPostProcess()
        {

            // A search runs only while no volume is held, so the first one found is reused; if it
            // is destroyed, the null check lets the next call search again.
            if(this.postVolume == null)
            {
                this.postVolume = GameObject.FindObjectOfType<PostProcessVolume>();
            }
            
        }

        private void PrintCamera(int index)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(camerasFoldouts[index] ? "▼" : "▶", GUILayout.Width(25)))
            {
                camerasFoldouts[index] = !camerasFoldouts[index];
            }
            GUILayout.Label(BuildCameraName(index));            

            // Collapsed rows close the open horizontal group before returning, so the Layers
            // button is drawn only for expanded rows.
            if(!camerasFoldouts[index])
            {
                GUILayout.EndHorizontal();
                return;
            }
            
            // Shows << when this camera is the one linked to the layers window and >> otherwise;
            // pressing it toggles that link.
            if(GUILayout.Button($"Layers {(IsThisCameraLayersOpen(index) ? "<<" : ">>")}"))
            {
                SwapCamera(index);
            }

            GUILayout.EndHorizontal();


            GUILayout.BeginHorizontal();
            // Unchecking keeps the camera in the list, so it can be re-enabled here until the next
            // reload drops it.
            allCameras[index].enabled = GUILayout.Toggle(allCameras[index].enabled, "Enabled");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Display: " + allCameras[index].targetDisplay);
            // The slider yields 0..7, the indexes of the eight displays, and the cast truncates,
            // so 7 is reached only at the far end.
            allCameras[index].targetDisplay = (int)GUILayout.HorizontalSlider(allCameras[index].targetDisplay, 0, 7);
            GUILayout.Label("Eyes: " + allCameras[index].stereoTargetEye);
            if (GUILayout.Button("Change Eyes"))
            {
                // Both switches to None; any other mask, including Left or Right, switches to
                // Both.
                if (allCameras[index].stereoTargetEye == StereoTargetEyeMask.Both)
                {
                    allCameras[index].stereoTargetEye = StereoTargetEyeMask.None;
                }
                else
                {
                    allCameras[index].stereoTargetEye = StereoTargetEyeMask.Both;
                }
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            allCameras[index].allowHDR = GUILayout.Toggle(allCameras[index].allowHDR, "HDR");
            allCameras[index].useOcclusionCulling = GUILayout.Toggle(allCameras[index].useOcclusionCulling, "Occlusion Culling");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            int displayIndex = allCameras[index].targetDisplay;
            bool displayExists = false;
            // Guards the lookup: with two connected displays, a target of 3 is past the array and
            // reports false instead of indexing out of range.
            if (displayIndex < Display.displays.Length)
            {
                displayExists = Display.displays[displayIndex].active;
            }
            GUILayout.Label(string.Format("Display: {0} - active? {1}", allCameras[index].targetDisplay, displayExists));

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Field of View: {0:0.00}", allCameras[index].fieldOfView));
            // The slider result is assigned on every GUI pass while the row is expanded, not only
            // while it is dragged.
            allCameras[index].fieldOfView = GUILayout.HorizontalSlider(allCameras[index].fieldOfView, 1f, 179f);

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // Shows the camera's live values, which can differ from the staged ones in the text
            // areas until Set is pressed.
            GUILayout.Label(string.Format("ClipPlanes: Near: {0} Far: {1}", allCameras[index].nearClipPlane, allCameras[index].farClipPlane));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Near: ");
            // Parsing runs on every GUI pass, so an empty or partly typed entry such as "-"
            // keeps the previous value.
            nearClipPlane[index] = ParseOr(GUILayout.TextArea(nearClipPlane[index].ToString()), nearClipPlane[index]);
            GUILayout.Label("Far: ");
            farClipPlane[index] = ParseOr(GUILayout.TextArea(farClipPlane[index].ToString()), farClipPlane[index]);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                // Both staged values are written in the same press.
                allCameras[index].nearClipPlane = nearClipPlane[index];
                allCameras[index].farClipPlane = farClipPlane[index];
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Render to Texture: {0}", allCameras[index].targetTexture != null));

            GUILayout.EndHorizontal();


            GUILayout.BeginHorizontal();
            GUILayout.Label("Experimental");
            // These are still the camera's near and far properties; a custom projection matrix set
            // below does not change them.
            GUILayout.Label(string.Format("ClipPlanes: Near: {0} Far: {1}", allCameras[index].nearClipPlane, allCameras[index].farClipPlane));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Near: ");
            expNearClipPlane[index] = ParseOr(GUILayout.TextArea(expNearClipPlane[index].ToString()), expNearClipPlane[index]);
            GUILayout.Label("Far: ");
            expFarClipPlane[index] = ParseOr(GUILayout.TextArea(expFarClipPlane[index].ToString()), expFarClipPlane[index]);
            GUILayout.Label("Fov: ");
            expFov[index] = ParseOr(GUILayout.TextArea(expFov[index].ToString()), expFov[index]);
            GUILayout.Label("Aspect: ");
            expAspect[index] = ParseOr(GUILayout.TextArea(expAspect[index].ToString()), expAspect[index]);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                // Perspective takes the field of view in degrees. Once projectionMatrix is
                // assigned, the camera stops deriving its projection from its field of view and
                // clip planes until its projection matrix is reset, so the slider and the near/far
                // Set above stop affecting the image.
                allCameras[index].projectionMatrix = Matrix4x4.Perspective(expFov[index], expAspect[index], expNearClipPlane[index], expFarClipPlane[index]);
            }

            GUILayout.EndHorizontal();

            // Cameras without a PostProcessLayer end the row here, so the antialiasing toolbar
            // appears only where a layer exists.
            if(postLayers[index] == null)
            {
                return;
            }

            GUILayout.BeginHorizontal();
            GUILayout.Label("Antialiasing: ");
            // The selected button index is cast straight to the enum. Enum.GetNames orders the
            // names by value, so index and value match when the values run 0, 1, 2 and so on.
            this.postLayers[index].antialiasingMode = (PostProcessLayer.Antialiasing)GUILayout.Toolbar((int)this.postLayers[index].antialiasingMode, this.antialiasingNames);
            

            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Disables every listed camera. The cameras stay in allCameras and can be re-enabled with
        /// their toggles, but Camera.allCameras leaves disabled cameras out, so a later reload
        /// drops them.
        /// </summary>
        private void DisableCameras()
        {
            for (int i = 0; i < allCameras.Length; i++)
            {
                if (allCameras[i] != null)
                {
                    allCameras[i].enabled = false;
                }
            }
        }

        private void ReloadCameras()
        {
            // Unlinks the layers window first, because the camera array and its indexes are about
            // to change.
            CloseLayersWindow();
            allCameras = Camera.allCameras;
            camerasFoldouts = new bool[allCameras.Length];
            nearClipPlane = new float[allCameras.Length];
            farClipPlane = new float[allCameras.Length];
            expNearClipPlane = new float[allCameras.Length];
            expFarClipPlane = new float[allCameras.Length];
            expFov = new float[allCameras.Length];
            expAspect = new float[allCameras.Length];

            postLayers = new PostProcessLayer[allCameras.Length];
            // Every staging field is seeded from the camera's current values so it starts equal to
            // the camera, and every row starts collapsed.
            for (int i = 0; i < camerasFoldouts.Length; i++)
            {
                camerasFoldouts[i] = false;
                nearClipPlane[i] = allCameras[i].nearClipPlane;
                farClipPlane[i] = allCameras[i].farClipPlane;

                expNearClipPlane[i] = allCameras[i].nearClipPlane;
                expFarClipPlane[i] = allCameras[i].farClipPlane;
                expFov[i] = allCameras[i].fieldOfView;
                expAspect[i] = allCameras[i].aspect;

                // Null when the camera has no PostProcessLayer; PrintCamera stops before the
                // antialiasing row for such entries.
                postLayers[i] = allCameras[i].GetComponent<PostProcessLayer>();
            }
            
        }

        #region Layers Management
        private bool IsThisCameraLayersOpen(int index)
        {
            // Reference comparison; with no linked camera this field is null while drawn cameras
            // are non-null, so no row reports open.
            return allCameras[index] == this.cameraLayersInUse;
        }

        private string BuildCameraName(int index)
        {
            var transform = allCameras[index].gameObject.transform.parent;
            // Joins the parent name and the camera name with a dot; a camera Main under Rig gives
            // Rig.Main, and with no parent the result starts with the dot.
            return $"{(transform != null ? transform.name : string.Empty)}.{allCameras[index].name}";
        }

        private void SwapCamera(int index)
        {

            // Pressing the button of the camera that is already linked closes the window; pressing
            // another camera's button relinks the window to that camera.
            if (IsThisCameraLayersOpen(index))
            {
                CloseLayersWindow();
                return;
            }
            this.cameraLayersInUse = allCameras[index];

            this.layersWindow.SetCamera(this.cameraLayersInUse);

        }

        private void CloseLayersWindow()
        {
            this.cameraLayersInUse = null;
            // Clears both this window's record and the layers window's camera so the two stay in
            // step.
            this.layersWindow.SetCamera(null);
        }
        #endregion

        private void OnDestroy()
        {
            allCameras = null;
            camerasFoldouts = null;
            nearClipPlane = null;
            farClipPlane = null;

            cameraLayersInUse = null;
        }
    }
}
