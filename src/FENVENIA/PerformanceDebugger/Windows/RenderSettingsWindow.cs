/*
 * Shows the scene's global fog settings from RenderSettings in a collapsible section, with buttons
 * to turn fog off or on. Density, mode and the start and end distances are only displayed; the
 * only value this window writes is RenderSettings.fog. The section starts collapsed, and its open
 * state lives only in this window instance.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Exibe o FogSettings e permite habilitar/desabilitar o fog
    /// </summary>
    public class RenderSettingsWindow : BaseWindow
    {
        private Vector2 size = new Vector2(300, 210);
        private Vector2 scrollPosition = Vector2.zero;

        /// <summary>
        /// Open state of the fog section; it is false at start, so the section stays collapsed
        /// until its arrow is pressed.
        /// </summary>
        private bool showFogSettings;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
        }

        protected override void PrintWindow()
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            PrintFogSettings();
            GUILayout.EndScrollView();
        }

        private void PrintFogSettings()
        {
            GUILayout.BeginHorizontal();
            // The arrow glyph mirrors the state: it points down when open and right when
            // collapsed.
            if (GUILayout.Button(showFogSettings ? "▼" : "▶", GUILayout.Width(25)))
                showFogSettings = !showFogSettings;
            GUILayout.Label("Fog Settings");
            GUILayout.EndHorizontal();

            // While collapsed, only the header row is drawn.
            if (!showFogSettings)
                return;

            GUILayout.BeginHorizontal();
            // Read on each pass, so the label follows changes made by the buttons below or by
            // other code.
            GUILayout.Label(string.Format("Fog enabled: {0}", RenderSettings.fog));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Disable"))
                RenderSettings.fog = false;
            if (GUILayout.Button("Enable"))
                RenderSettings.fog = true;
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Fog density: {0}", RenderSettings.fogDensity));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Fog mode: {0}", RenderSettings.fogMode));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Fog start distance: {0}", RenderSettings.fogStartDistance));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Fog end distance: {0}", RenderSettings.fogEndDistance));
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Saving writes nothing for this window.
        /// </summary>
        public override void DoSave(string fileName)
        {
        }
    }
}
