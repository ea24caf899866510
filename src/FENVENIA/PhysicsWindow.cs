/*
 * Switches collider debug drawing on or off for every camera under the scene object
 * "Layer_LayerEnvironment", and exposes per-flag toggles while it is on. DebugColliders rebuilds
 * the camera list on each switch, adds CV_Camera to any camera that lacks it, enables or disables
 * the component, and sets every listed flag. Each flag toggle then reads its state from the first
 * camera and pushes that state to all cameras.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENVENIA
{
    namespace PerformanceDebugger
    {
        namespace Windows
        {
            public class PhysicsWindow : BaseWindow
            {
                /// <summary>
                /// Filled only by DebugColliders and cleared on every switch, so it always matches
                /// the cameras found on the most recent click.
                /// </summary>
                private List<CV_Camera> cameras = new List<CV_Camera>();

                private bool debug = false;

                protected override Vector2 WindowSize()
                {
                    return new Vector2(250, 400);
                }

                protected override void PrintWindow()
                {
                    GUILayout.BeginHorizontal();
                    // The button text reflects the current state: "Start" while debugging is off
                    // and "Stop" while it is on.
                    if (GUILayout.Button((debug ? "Stop" : "Start") + " Debugging Colliders"))
                    {
                        DebugColliders();
                    }
                    GUILayout.EndHorizontal();

                    // The flag toggles use cameras[0], so they need at least one camera to have
                    // been found when debugging was switched on.
                    if (debug)
                    {
                        DisplayFlag(CV_Camera.Flags.Boxes);
                        DisplayFlag(CV_Camera.Flags.Capsules);
                        DisplayFlag(CV_Camera.Flags.Meshes);
                        DisplayFlag(CV_Camera.Flags.Spheres);
                        DisplayFlag(CV_Camera.Flags.NoTriggers);
                        DisplayFlag(CV_Camera.Flags.NoDepth);
                        DisplayFlag(CV_Camera.Flags.NoFaces);
                        DisplayFlag(CV_Camera.Flags.NoLines);
                        DisplayFlag(CV_Camera.Flags.NoGUI);
                    }
                }

                private void DebugColliders()
                {
                    debug = !debug;
                    cameras.Clear();
                    // Find returns null if no object with this name exists, and the component
                    // lookup then throws.
                    var cams = GameObject.Find("Layer_LayerEnvironment").GetComponentsInChildren<Camera>();
                    foreach (Camera camera in cams)
                    {
                        // Reuses an existing CV_Camera or adds one. Switching debugging off
                        // therefore disables the component without removing it.
                        var cv_camera = camera.gameObject.GetOrAddComponent<CV_Camera>();

                        cv_camera.enabled = debug;

                        cameras.Add(cv_camera);

                        // Every switch resets all nine flags to on, so flag changes made in the
                        // previous session are lost.
                        cv_camera.renderFlags = CV_Camera.Flags.Boxes
                            | CV_Camera.Flags.Spheres
                            | CV_Camera.Flags.Capsules
                            | CV_Camera.Flags.Meshes
                            | CV_Camera.Flags.NoDepth
                            | CV_Camera.Flags.NoLines
                            | CV_Camera.Flags.NoFaces
                            | CV_Camera.Flags.NoTriggers
                            | CV_Camera.Flags.NoGUI;
                    }
                }

                private void DisplayFlag(CV_Camera.Flags flag)
                {
                    GUILayout.BeginHorizontal();
                    // The toggle shows the first camera's state, and its result is applied to
                    // every camera on every pass, so all cameras are forced to match the first
                    // one.
                    if (GUILayout.Toggle(cameras[0].IsSet(flag), flag.ToString()))
                    {
                        SetToAll(flag);
                    }
                    else
                    {
                        ClearToAll(flag);
                    }
                    GUILayout.EndHorizontal();
                }

                /// <summary>
                /// SetToAll and ClearToAll loop over the whole list, turning the flag on or off for
                /// each camera.
                /// </summary>
                private void SetToAll(CV_Camera.Flags flag)
                {
                    foreach (CV_Camera camera in cameras)
                    {
                        camera.Set(flag);
                    }
                }

                private void ClearToAll(CV_Camera.Flags flag)
                {
                    foreach (CV_Camera camera in cameras)
                    {
                        camera.Clear(flag);
                    }
                }
            }
        }
    }
}
