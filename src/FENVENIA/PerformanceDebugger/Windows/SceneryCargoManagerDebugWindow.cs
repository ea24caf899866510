/*
 * Lists every load cycle held by the scene's SceneryCargoManager as one row of figures inside a
 * scroll view. The manager is looked up once at start, and if none exists then the window stays
 * empty and never searches again. A found manager's list is reread on each draw, so new cycles
 * show up.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class SceneryCargoManagerDebugWindow : BaseWindow
    {
        private Vector2 scroll = Vector2.zero;

        private SceneryCargoManager _cargoManager;

        protected override Vector2 WindowSize()
        {
            return new Vector2(800, 800);
        }

        protected override void DoStart()
        {
            _cargoManager = FindObjectOfType<SceneryCargoManager>();
        }

        protected override void PrintWindow()
        {
            if (ObjectUtil.IsNotNull(_cargoManager))
            {
                scroll = GUILayout.BeginScrollView(scroll);
                PrintLoadCycles();
                GUILayout.EndScrollView();
            }
        }

        private void PrintLoadCycles()
        {
            GUILayout.BeginVertical();
            for (int i = 0; i < _cargoManager.LoadCycles.Count; i++)
            {
                var cycle = _cargoManager.LoadCycles[i];
                GUILayout.BeginHorizontal();
                GUILayout.Label($"Cycle {i} ");
                GUILayout.Label($"Time {cycle.TimeInSeconds:F1} s ");
                GUILayout.Label($"MaxCargo {cycle.MaxPayload:F1} Kg ");
                // P multiplies by 100 and adds a percent sign, so a ratio of 0.25 shows as about
                // "25.00 %"; the F1 fields round to one decimal, so 12.345 shows as "12.3".
                GUILayout.Label($"MaxRatio {cycle.MaxCargoRatio:P} ");
                GUILayout.Label($"CargoUnloaded {cycle.CargoUnloaded:F1} ");
                GUILayout.Label($"LostCargo {cycle.LostCargo:F1} ");
                GUILayout.EndHorizontal();
            }
            GUILayout.EndVertical();
        }
    }
}
