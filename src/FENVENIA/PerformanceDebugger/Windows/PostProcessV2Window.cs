using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// The post-processing volumes of the scene, to switch them and set their weight.
    /// </summary>
    public class PostProcessV2Window : BaseWindow
    {
        private Vector2 _scroll;

        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 300);
        }

        protected override void PrintWindow()
        {
            _scroll = GUILayout.BeginScrollView(_scroll);
            // The scene is searched on every redraw. The toggle switches the PostProcessVolume
            // component.
            foreach (var volume in FindObjectsOfType<UnityEngine.Rendering.PostProcessing.PostProcessVolume>())
            {
                volume.enabled = GUILayout.Toggle(volume.enabled, volume.name + (volume.isGlobal ? " (global)" : ""));
                // The weight slider spans 0 to 1.
                volume.weight = GUILayout.HorizontalSlider(volume.weight, 0f, 1f);
            }
            GUILayout.EndScrollView();
        }
    }
}
