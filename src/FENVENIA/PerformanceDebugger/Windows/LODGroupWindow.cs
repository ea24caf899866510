using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// The scene's LOD groups with their LOD count, and the global LOD bias.
    /// </summary>
    public class LODGroupWindow : BaseWindow
    {
        private Vector2 _scroll;

        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 400);
        }

        protected override void PrintWindow()
        {
            _scroll = GUILayout.BeginScrollView(_scroll);
            GUILayout.Label("LOD bias: " + QualitySettings.lodBias.ToString("0.00"));
            // The slider writes the global LOD bias on every redraw, within 0.1 to 4.
            QualitySettings.lodBias = GUILayout.HorizontalSlider(QualitySettings.lodBias, 0.1f, 4f);
            // The scene is searched on every redraw, so groups added or removed show up at once.
            foreach (var group in FindObjectsOfType<LODGroup>())
            {
                GUILayout.Label(group.name + " : " + group.lodCount + " LODs");
            }
            GUILayout.EndScrollView();
        }
    }
}
