/*
 * Shows a fog density field for the weather preset most recently reported by the sky manager's
 * zone-weather event. The handler is attached in DoStart and detached in DoEnd, and nothing is
 * drawn until the first event arrives.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class EnvironmentWindow : BaseWindow
    {
        private EnviroWeatherPreset preset;

        protected override Vector2 WindowSize()
        {
            return new Vector2(250, 250);
        }

        protected override void DoStart()
        {
            EnviroSkyMgr.instance.OnZoneWeatherChanged += OnZoneWeatherChanged;
        }

        protected override void DoEnd()
        {
            // Detaching stops the manager's event from calling back into this window after it
            // ends.
            EnviroSkyMgr.instance.OnZoneWeatherChanged -= OnZoneWeatherChanged;
        }

        private void OnZoneWeatherChanged(EnviroWeatherPreset weathertype, EnviroZone zone)
        {
            // Only the latest preset is kept; the zone is not used.
            preset = weathertype;
        }

        protected override void PrintWindow()
        {
            if(preset == null)
            {
                return;
            }
            GUILayout.BeginHorizontal();
            GUILayout.Label("Fog Density: ");
            // This writes to the preset object, so every zone using it changes; an entry that is
            // not a number is ignored.
            if (float.TryParse(GUILayout.TextField(preset.fogDensity.ToString()), out float density))
            {
                preset.fogDensity = density;
            }
            GUILayout.EndHorizontal();

        }
    }
}
