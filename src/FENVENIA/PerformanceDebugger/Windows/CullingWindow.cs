/*
 * Debug panel for the culling system. It finds the culling manager and all culling cameras once at
 * start, and it groups every culling behaviour by full type name to show per-type counts.
 * Per-level distances are edited directly in the first culling camera's distance asset. Restart
 * Distances copies that array into every camera's asset and then asks the manager to restart the
 * cameras. The panel also toggles the manager's debug flag and, on Apply, pushes a typed refresh
 * delay to every reflection probe behaviour.
 */
using System.Collections.Generic;
using Core.CullingSystem;
using Core.CullingSystem.Behaviours;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class CullingWindow : BaseWindow
    {
        private Vector2 size = new Vector2(400f, 700f);

        private Vector2 scroll = Vector2.zero;
        private Vector2 scroll2 = Vector2.zero;

        private CullingManager cullingManager;
        private CullingCamera[] cullingCameras;

        /// <summary>
        /// Keyed by the full type name from GetType().ToString(), so subclasses are counted under
        /// their own type rather than a shared base.
        /// </summary>
        private Dictionary<string, List<BaseCullingBehaviour>> cullingBehaviours = new Dictionary<string, List<BaseCullingBehaviour>>();

        /// <summary>
        /// Staged value; reflection probes receive it only when Apply is pressed.
        /// </summary>
        private float delayTime = 0.5f;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            cullingManager = GameObject.FindObjectOfType<CullingManager>();
            cullingCameras = GameObject.FindObjectsOfType<CullingCamera>();
            RefreshBehaviours();
        }

        private void RefreshBehaviours()
        {
            // Cleared first so repeated refreshes rebuild the counts instead of adding to them.
            cullingBehaviours.Clear();
            var behaviours = GameObject.FindObjectsOfType<BaseCullingBehaviour>();
            foreach(var behaviour in behaviours)
            {
                if(!cullingBehaviours.ContainsKey(behaviour.GetType().ToString()))
                {
                    cullingBehaviours[behaviour.GetType().ToString()] = new List<BaseCullingBehaviour>();
                }
                cullingBehaviours[behaviour.GetType().ToString()].Add(behaviour);
            }
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            if (cullingManager == null)
            {
                GUILayout.Label("Culling Manager or Scenery Data Not Found");
                // The group opened above is closed before the early return so layout groups stay
                // balanced.
                GUILayout.EndHorizontal();
                return;
            }

            cullingManager.debug = GUILayout.Toggle(cullingManager.debug, "Debug");

            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Reflection Refresh Delay: ");
            // Parsed each frame; text that is not a number, such as an empty field, keeps the
            // previous value.
            delayTime = ParseOr(GUILayout.TextField(delayTime.ToString()), delayTime);
            if(GUILayout.Button("Apply"))
            {
                ApplyDelay();
            }

            GUILayout.EndHorizontal();
            scroll = GUILayout.BeginScrollView(scroll);
            PrintCullingDistances();
            GUILayout.EndScrollView();

            PrintCullingTypes();
        }

        private void ApplyDelay()
        {
            // Searched on each press, so behaviours created since start also receive the delay.
            var reflectionProbes = GameObject.FindObjectsOfType<ReflectionProbeCullingBehaviour>();
            foreach(var reflectionProbe in reflectionProbes)
            {
                reflectionProbe.refreshDelay = delayTime;
            }
        }
        private void PrintCullingDistances()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Culling Distances for this Scene");
            GUILayout.EndHorizontal();
            foreach (var lodLevel in EnumUtils.GetValues<LodLevel>())
            {
                // Invalid is not a real level and gets no row.
                if (lodLevel != LodLevel.Invalid)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(lodLevel.ToString());
                    // The array belongs to the first culling camera's distance asset, so an edit
                    // writes straight into that asset at the level's numeric value.
                    float[] distances = cullingCameras[0].cullingDistanceScriptable.cullingDistances;
                    distances[(int)lodLevel] = ParseOr(GUILayout.TextField(distances[(int)lodLevel].ToString()), distances[(int)lodLevel]);
                    GUILayout.EndHorizontal();
                }
            }
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Restart Distances"))
            {
                // The copy runs first so every camera's asset already holds the edited distances
                // when the manager restarts the cameras.
                CopyValues();
                cullingManager.RestartCullingCameras();
            }
            GUILayout.EndHorizontal();
        }

        private void PrintCullingTypes()
        {

            scroll2 = GUILayout.BeginScrollView(scroll2);

            foreach(var key in cullingBehaviours.Keys)
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                // Strips the namespace prefix for display, leaving only the type name and its
                // instance count.
                GUILayout.Label($"{key.Replace("Core.CullingSystem.Behaviours.", "")}: {cullingBehaviours[key].Count}");
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
            if(GUILayout.Button("Refresh"))
            {
                RefreshBehaviours();
            }
        }

        private void CopyValues()
        {
            for (int i = 0; i < cullingCameras.Length; i++)
            {
                // Bounded by the first camera's array length; for camera 0, or for cameras sharing
                // one asset, the copy writes values onto themselves.
                for (int j = 0; j < cullingCameras[0].cullingDistanceScriptable.cullingDistances.Length; j++)
                {
                    cullingCameras[i].cullingDistanceScriptable.cullingDistances[j] = cullingCameras[0].cullingDistanceScriptable.cullingDistances[j];
                }
            }
        }
    }
}
