/*
 * Shows the main vehicle's current world position and lets the user type whole-number coordinates
 * for a respawn request with no rotation. The position is read from the vehicle's 3D model
 * transform on every draw, while the typed coordinates persist in a field between draws.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class UserVehicleWindow : BaseWindow
    {
        /// <summary>
        /// Starts at the world origin, so pressing Respawn before any edit requests a spawn at (0,
        /// 0, 0).
        /// </summary>
        private Vector3 spawnPosition = Vector3.zero;
        private Vector2 scroll = Vector2.zero;

        [Inject]
        IVehicleService vehicleService;
        [Inject]
        TellaDor.Services.IVehicleSpawnerService spawnService;

        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 150);
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            Vector3 userPosition = vehicleService.MainVehicle.Model3D.transform.position;
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("User Position");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label($"X: {userPosition.x}");
            GUILayout.Label($"Y: {userPosition.y}");
            GUILayout.Label($"Z: {userPosition.z}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // Only whole numbers are taken; text like "1.5", an empty field or a lone "-"
            // keeps the previous value.
            spawnPosition.x = int.TryParse(GUILayout.TextField($"{spawnPosition.x}"), out int parsedX) ? parsedX : spawnPosition.x;
            spawnPosition.y = int.TryParse(GUILayout.TextField($"{spawnPosition.y}"), out int parsedY) ? parsedY : spawnPosition.y;
            spawnPosition.z = int.TryParse(GUILayout.TextField($"{spawnPosition.z}"), out int parsedZ) ? parsedZ : spawnPosition.z;
            GUILayout.EndHorizontal();

            if (GUILayout.Button("Respawn"))
            {
                // Quaternion.identity means the spawn uses no rotation and stays aligned with the
                // world axes.
                spawnService.RequestSpawnAt(spawnPosition, Quaternion.identity);
            }

            GUILayout.EndScrollView();
        }
    }
}
