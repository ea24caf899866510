/*
 * Shows a debug window with live XR status labels and buttons that cycle cameras, recenter
 * tracking, and turn the base-station debug view on or off through the global VR service.
 */
using FENVENIA.PerformanceDebugger.VR;
using Rewired;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class VRWindow : BaseWindow
    {

        [Inject]
        private IGlobalVRService globalVrService;

        private Vector2 scroll = Vector2.zero;
        private Vector2 size = new Vector2(250f, 200f);

        private PerformanceDebuggerVR pdvr;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            // Looked up once when the window starts; the Next Camera button uses this stored
            // reference.
            pdvr = GameObject.FindObjectOfType<PerformanceDebuggerVR>();
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);

            GUILayout.BeginHorizontal();
            // The status labels are rebuilt from live XR values on every GUI pass, so they show
            // changes without the window being reopened.
            GUILayout.Label("VRDevice Present: " + XRUtils.DeviceIsPresent());
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("VRSettings Enabled: " + UnityEngine.XR.XRSettings.enabled);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("VRDevice Loaded Device: " + UnityEngine.XR.XRSettings.loadedDeviceName);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Next Camera"))
            {
                pdvr.NextCamera();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Recenter"))
            {
                // Recenter tracking space
                UnityEngine.XR.InputTracking.Recenter();
                // Set tracking space to stationary, so no more automatic resets issued on tracking space
                // type changes
                UnityEngine.XR.XRDevice.SetTrackingSpaceType(UnityEngine.XR.TrackingSpaceType.Stationary);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // Show and Hide pass true and false to the same service call that the calibration
            // window uses for detection.
            if (GUILayout.Button("Show Base"))
            {
                globalVrService.DebugBaseStations(true);
            }
            if (GUILayout.Button("Hide Base"))
            {
                globalVrService.DebugBaseStations(false);
            }
            GUILayout.EndHorizontal();

            GUILayout.EndScrollView();
        }
    }
}
