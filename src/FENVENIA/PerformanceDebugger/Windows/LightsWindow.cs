using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// The scene's lights, to switch them and set their intensity.
    /// </summary>
    public class LightsWindow : BaseWindow
    {
        private Vector2 _scroll;

        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 400);
        }

        protected override void PrintWindow()
        {
            _scroll = GUILayout.BeginScrollView(_scroll);
            // The scene is searched on every redraw. The toggle switches the Light component
            // itself.
            foreach (var sceneLight in FindObjectsOfType<Light>())
            {
                sceneLight.enabled = GUILayout.Toggle(sceneLight.enabled, sceneLight.name + " (" + sceneLight.type + ")");
                // The slider spans intensities from 0 to 8.
                sceneLight.intensity = GUILayout.HorizontalSlider(sceneLight.intensity, 0f, 8f);
            }
            GUILayout.EndScrollView();
        }
    }
}
