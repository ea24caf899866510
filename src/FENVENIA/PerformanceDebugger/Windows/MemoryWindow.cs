using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Managed memory in use and a button to collect garbage.
    /// </summary>
    public class MemoryWindow : BaseWindow
    {
        private Vector2 _scroll;

        protected override Vector2 WindowSize()
        {
            return new Vector2(250, 150);
        }

        protected override void PrintWindow()
        {
            _scroll = GUILayout.BeginScrollView(_scroll);
            // false means no collection is forced before the reading. Bytes are shown as MB:
            // 5,242,880 bytes shows as 5.0.
            GUILayout.Label("Managed memory: " + (System.GC.GetTotalMemory(false) / (1024f * 1024f)).ToString("0.0") + " MB");
            GUILayout.Label("Collections (gen 0): " + System.GC.CollectionCount(0));
            if (GUILayout.Button("Collect"))
            {
                // Runs a full, blocking collection. The gen 0 count above rises once it has run.
                System.GC.Collect();
            }
            GUILayout.EndScrollView();
        }
    }
}
