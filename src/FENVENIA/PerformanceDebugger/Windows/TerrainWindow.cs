/*
 * Tunes two quality settings on the terrains found at start, and switches the terrain shader
 * profile when a CTS component is present. The sliders only change local copies. The values reach
 * the terrains when "Reload Terrains" is pressed, which writes them to every terrain in the array
 * gathered by LoadValues, so terrains loaded after start are not affected.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class TerrainWindow : BaseWindow
    {
        private Vector2 scroll = new Vector2(250, 362);
        private Vector2 size = new Vector2(250, 200);

        private Terrain[] vTerrains;
        /// <summary>
        /// These defaults stay when no terrain is found at start; otherwise they are overwritten
        /// with the first terrain's values.
        /// </summary>
        private float fHeightmapPixelError = 1f;
        private float fBasemapDistance = 50f;

        private CTSProfileSwitcher profileSwitcher;
        private CTS.CompleteTerrainShader cts;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            LoadValues();
        }

        private void LoadValues()
        {
            profileSwitcher = FindObjectOfType<CTSProfileSwitcher>();
            cts = FindObjectOfType<CTS.CompleteTerrainShader>();
            vTerrains = FindObjectsOfType<Terrain>();
            if (ObjectUtil.IsNotNull(vTerrains))
            {
                if (vTerrains.Length > 0)
                {
                    // Only the first terrain seeds the sliders, so if the terrains differ, the
                    // others take its values once SetValues runs.
                    fHeightmapPixelError = vTerrains[0].heightmapPixelError;
                    fBasemapDistance = vTerrains[0].basemapDistance;
                }
            }
            else
            {
                Debug.LogError("[LoadValues] vTerrains is null");
            }
        }

        private void SetValues()
        {
            if (ObjectUtil.IsNotNull(vTerrains))
            {
                foreach (Terrain t in vTerrains)
                {
                    t.heightmapPixelError = fHeightmapPixelError;
                    t.basemapDistance = fBasemapDistance;
                }
            }
            else
            {
                Debug.LogError("[SetValues] vTerrains is null");
            }
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            GUILayout.Label("HeightmapPixelError: " + fHeightmapPixelError);
            // The slider covers 0 to 200 and its return value is stored on every draw, but nothing
            // reaches the terrains until the button below is pressed.
            fHeightmapPixelError = GUILayout.HorizontalSlider(fHeightmapPixelError, 0f, 200f);
            GUILayout.Label("BasemapDistance: " + fBasemapDistance);
            fBasemapDistance = GUILayout.HorizontalSlider(fBasemapDistance, 0f, 2000f);
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();

            if (GUILayout.Button("Reload Terrains"))
            {
                SetValues();
            }

            if (cts != null)
            {
                // ?. prints an empty name instead of throwing when the shader has no profile
                // assigned.
                GUILayout.Label("Current CTS profile: " + cts.Profile?.name);
                if (GUILayout.Button("Change Profile"))
                {
                    profileSwitcher.Switch(cts);
                }
            }

            GUILayout.EndScrollView();
        }
    }
}
