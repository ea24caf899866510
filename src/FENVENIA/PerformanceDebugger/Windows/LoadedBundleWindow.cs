using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// The asset bundles loaded right now.
    /// </summary>
    public class LoadedBundleWindow : BaseWindow
    {
        private Vector2 _scroll;

        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 400);
        }

        protected override void PrintWindow()
        {
            _scroll = GUILayout.BeginScrollView(_scroll);
            // Copied to a list once, so the count and the names come from the same snapshot.
            var bundles = AssetBundle.GetAllLoadedAssetBundles().ToList();
            GUILayout.Label("Loaded bundles: " + bundles.Count);
            foreach (var bundle in bundles)
            {
                GUILayout.Label(bundle.name);
            }
            GUILayout.EndScrollView();
        }
    }
}
