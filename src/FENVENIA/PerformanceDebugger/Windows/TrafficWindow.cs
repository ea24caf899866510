/*
 * Offers buttons that drive the injected traffic service: spawning crossing entities, an accident,
 * a broken car, an ambulance and a Golf, and setting the traffic intensity. The Golf spawn runs as
 * a coroutine that reports its vehicle through the CoroutineResult created in DoStart. The window
 * keeps that one result so the spawned car can be removed later. Sections appear top to bottom in
 * the order PrintWindow calls them.
 */
using TellaDor.Services;
using UnityEngine;
using VehicleFactory;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class TrafficWindow : BaseWindow
    {
        private Vector2 scroll = Vector2.zero;
        
        [Inject]
        private ITrafficService trafficService;
        [Inject]
        private ICoroutineService coroutineService;

        /// <summary>
        /// The spawn coroutine fills this, and removal sets it back to null; the Remove button is
        /// shown only while it holds a vehicle.
        /// </summary>
        private CoroutineResult<TSTrafficAI> car;

        protected override Vector2 WindowSize()
        {
            return new Vector2(250, 400);
        }

        protected override void DoStart()
        {
            car = new CoroutineResult<TSTrafficAI>();
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            PrintCrossing();
            PrintAccidentAndBrokenCar();
            PrintEmergency();
            PrintIntensities();
            PrintOnDemand();
            GUILayout.EndScrollView();
        }

        private void PrintOnDemand()
        {
            if (GUILayout.Button("Golf"))
            {
                // The spawn runs as a coroutine rather than inline, so car.result is checked on
                // later draws rather than here.
                coroutineService.StartCoroutine(this, trafficService.SpawnTrafficEntity(TrafficVehicleInfo.Id.Golf, 1, car));
            }
            if (car.result != null && GUILayout.Button("Remove Golf"))
            {
                trafficService.ReleaseTrafficEntity(car.result);
                // Clearing the result hides the Remove button, so the same vehicle is not released
                // twice.
                car.result = null;
            }
        }

        private void PrintCrossing()
        {
            // There is one button per crossing entity type, and each spawns at Medium difficulty.
            foreach (TCrossingEntityType type in EnumUtils.GetValues<TCrossingEntityType>())
            {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button($"{type}")) {
                    trafficService.SpawnCrossingEntityByDifficulty(type, TDifficulty.Medium);
                }
                GUILayout.EndHorizontal();
            }
        }

        private void PrintAccidentAndBrokenCar()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"Accident"))
            {
                trafficService.SpawnAccidentByDifficulty(TDifficulty.Medium);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"Broken Car"))
            {
                trafficService.SpawnBrokenCarByDifficulty(TDifficulty.Medium);
            }
            GUILayout.EndHorizontal();
        }

        private void PrintEmergency()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"Emergency")) {
                trafficService.SpawnVehicleByDistance(TrafficVehicleInfo.Id.Ambulance, 50, true);
            }
            GUILayout.EndHorizontal();
        }

        private void PrintIntensities()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"Intensity: None"))
            {
                // The four presets step from 0 to 1 in roughly equal thirds.
                trafficService.TrafficIntensity = 0f;
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"Intensity: Low"))
            {
                trafficService.TrafficIntensity = .33f;
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"Intensity: Mid"))
            {
                trafficService.TrafficIntensity = .66f;
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"Intensity: High"))
            {
                trafficService.TrafficIntensity = 1f;
            }
            GUILayout.EndHorizontal();
        }
    }
}
