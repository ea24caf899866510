/*
 * Scenery setting asset with traffic configuration: weighted vehicle types, emergency vehicle
 * counts, prefabs for scene events and numeric spawn tuning values. It only holds data, which
 * other code reads through its public fields and properties.
 */
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;
using System.Collections.Generic;
using UnityEngine;
using static VehicleFactory.TrafficVehicleInfo;

    [CreateAssetMenu(fileName = "TrafficSetting.asset", menuName = "ScenerySetting/Traffic Setting", order = 2000)]
    [System.Serializable]
    public class TrafficSetting : ScenerySetting
    {
    [SerializeField]
    private List<AIVehicleProportion> _vehiclesIds = new List<AIVehicleProportion>();
    public List<AIVehicleProportion> VehiclesIds => _vehiclesIds;

    [SerializeField]
    private List<AIEmergencyVehicle> _emergencyCars = new List<AIEmergencyVehicle>();

    [SerializeField]
    private GameObject _crashPrefab;

    [SerializeField]
    private GameObject _brokenCarPrefab;

    [SerializeField]
    private List<GameObject> _crossingEntities;

    [SerializeField]
    private List<GameObject> _armyExplosionEntities;

    [SerializeField]
    private GameObject _barricadePrefab;
    [SerializeField]
    private GameObject _ambushPrefab;

    /// <summary>
    /// These defaults apply only to newly created assets; values saved in an existing asset take
    /// their place.
    /// </summary>
    public int totalAmountOfCars = 40;
        public int amount = 40;
        public float maxDistance = 445f;
        public float offset = 5f;
        public float closerRange = 25f;
        public float refreshTime = 0.02f;
        public bool respawnIfUpSideDown = true;
        public float respawnUpSideDownTime = 2f;
        public float respawnAltitude = 0.3f;
        public Vector3 globalPointOffset = Vector3.zero;
        public int carsCheckedPerFrame = 40;
        public float initialNotSpawningRadius = 10;
        public bool disableMultiThreading;
      
        public GameObject CrashPrefab {
            get => _crashPrefab;
            set => _crashPrefab = value;
        }
        public GameObject BrokenCarPrefab {
            get => _brokenCarPrefab;
            set => _brokenCarPrefab = value;
        }
        public List<GameObject> CrossingEntities {
            get => _crossingEntities;
            set => _crossingEntities = value;
        }
        public List<GameObject> ArmyExplosionEntities {
            get => _armyExplosionEntities;
            set => _armyExplosionEntities = value;
        }
        public GameObject BarricadePrefab
        {
            get => _barricadePrefab;
            set => _barricadePrefab = value;
        }

        public GameObject AmbushPrefab
        {
            get => _ambushPrefab;
            set => _ambushPrefab = value;
        }

        /// <summary>
        /// Like VehiclesIds, read-only as a reference, while the prefab properties above can be
        /// reassigned.
        /// </summary>
        public List<AIEmergencyVehicle> EmergencyCars => _emergencyCars;



    [System.Serializable]
    public class AIVehicleProportion
    {
        public VehicleFactory.TrafficVehicleInfo.Id Id;

        /// <summary>
        /// Range only keeps each entry within 0..100 in the inspector. The tooltip asks that all
        /// proportions together not exceed 100.
        /// </summary>
        [Range(0, 100)]
        [Tooltip("La suma de las proporciones no debe superar 100")]
        public int Proportion = 0;

        /// <summary>
        /// Its tooltip describes it as the vehicles spawned in the scene with this amount and
        /// proportion.
        /// </summary>
        [ReadOnly]
        [Tooltip("Vehículos spawneados en la escena con esta cantidad y proporción")]
        public float VehiclesInScene = 0;
    }

    [System.Serializable]
    public class AIEmergencyVehicle
    {
        public EmergencyVehicles Id;
        /// <summary>
        /// The inspector slider keeps each emergency type between 0 and 10 vehicles, defaulting to
        /// one.
        /// </summary>
        [Range(0, 10)]
        public int VehiclesInScene = 1;
    }
}
