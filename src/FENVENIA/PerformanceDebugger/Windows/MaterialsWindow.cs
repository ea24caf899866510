using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// The materials loaded, by name.
    /// </summary>
    public class MaterialsWindow : BaseWindow
    {
        private Vector2 _scroll;

        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 400);
        }

        protected override void PrintWindow()
        {
            _scroll = GUILayout.BeginScrollView(_scroll);
            // FindObjectsOfTypeAll also returns materials that are loaded but not used in the
            // scene, and the list is re-fetched and sorted on every redraw.
            var materials = Resources.FindObjectsOfTypeAll<Material>();
            GUILayout.Label("Materials: " + materials.Length);
            foreach (var material in materials.OrderBy(m => m.name))
            {
                GUILayout.Label(material.name);
            }
            GUILayout.EndScrollView();
        }
    }
}
