/*
 * Keeps the catalog of spawn zones for the current scene and picks spawn points that suit the
 * selected vehicle and the current role. InitializeInScene instantiates the spawn-point prefab for
 * the configured circulation direction and registers each SpawnZoneDescriptor under it by its
 * spawnPointIndex. It then sets the current index from the exercise parameters. Zone indices are
 * treated as 1-based: the default is 1, NextSpawnPoint cycles from 1 to the zone count, and
 * NearestSpawnPoint scans that range. Every change of the current index is written back to the
 * context, and Training Manager spawn points are kept in a separate id map with a name cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using TellaDor.Services.SceneryService;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Content all the information about a catalog of posible spawn point
    /// </summary>
    public class SpawnPointService : MonoService, ISpawnPointService
    {
        /// <summary>
        /// Zones keyed by spawnPointIndex; null after FinalizeInScene until the next
        /// InitializeInScene.
        /// </summary>
        private Dictionary<int, SpawnZoneDescriptor> spawnZones;
        private IContextService _context;
        private IVehicleConfigurationParserService _parser;
        private ISimulatorModes _simMode;
        
        Dictionary<int, global::TrainingManager.TMSpawnPoint> _tmSpawnPointsDictionary = new Dictionary<int, global::TrainingManager.TMSpawnPoint>();
        /// <summary>
        /// Holds only successful name lookups and is cleared in FinalizeInScene.
        /// </summary>
        Dictionary<string, global::TrainingManager.TMSpawnPoint> spawnpointByNameCache = new Dictionary<string, global::TrainingManager.TMSpawnPoint>();

        [Inject] IConfiguration _configuration;
        [Inject] ILocalizationService _localizationService;

        public SpawnPointDescriptor CurrentSpawnPoint
        {
            get { return GetSpawnPointByIndex(CurrentIndex); }

        }

        
        private int currentIndex;
        private int CurrentIndex
        {
            get { return currentIndex; }
            // Each assignment, including the one inside GetSpawnPointByIndex, records the index
            // under SPAWN_POINT in the modified exercise parameters.
            set
            {
                currentIndex = value;
                _context.ModifiedExerciseParameteres["SPAWN_POINT"] = currentIndex.ToString();
            }
        }
        private int numSpawnZones;
        
        /// <summary>
        /// Set in InitializeInScene, and the spawn-point filter reads both, so a lookup made before
        /// initialization sees false and null.
        /// </summary>
        bool isPi;
        string selectedVehicle;
        
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        [Inject]
        public void Construct(IContextService context, IInputService inputService, ISimulatorModes simMode,
            IVehicleConfigurationParserService parser)
        {
            _context = context;
            _simMode = simMode;
            _parser = parser;
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A true result reports fatal error 19 through OnServiceFailed and leaves the service
            // uninitialized.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                {
                    OnServiceFailed(this, 19, ErrorSeverity.FATAL,
                        string.Format("Service {0} has been instanced twice", ServiceName));
                }
                return;
            }
            // The dictionary must exist before InitializeSpawnPoints runs, because RegisterZone
            // adds to it.
            spawnZones = new Dictionary<int, SpawnZoneDescriptor>();
            numSpawnZones = 0;
            InitializeSpawnPoints();
            CurrentIndex = GetExerciseSpawnIdOrDefault();
            
            isPi = _simMode.IsInstructorMode();
            selectedVehicle = _parser.UserVehicle.MenuKey;
            NotifyReady();
        }

        public void FinalizeInScene()
        {
            spawnZones?.Clear();
            spawnZones = null;
            _tmSpawnPointsDictionary?.Clear();
            _tmSpawnPointsDictionary = new Dictionary<int, global::TrainingManager.TMSpawnPoint>();
            spawnpointByNameCache.Clear();
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        public void RegisterZone(SpawnZoneDescriptor zone)
        {
            // Spawn positions are calculated when the zone is registered, before any lookup can
            // read them.
            foreach (var spawn in zone.GetSpawnPoints())
            {
                spawn.CalculateSpawnPosition();
            }
            // Dictionary.Add throws on a repeated spawnPointIndex before the counter moves, so
            // numSpawnZones matches the number of stored zones.
            spawnZones.Add(zone.spawnPointIndex, zone);
            numSpawnZones++;
        }

        public void RegisterTrainingManagerSpawnPoint(global::TrainingManager.TMSpawnPoint spawnPoint)
        {
            if (!_tmSpawnPointsDictionary.AddWithCheck(spawnPoint.Id, spawnPoint))
            {
                Debug.LogWarning($"TmSpawnPoint with id [{spawnPoint.Id}] already exist");
            }
        }
        public Dictionary<int, SpawnZoneDescriptor> GetAvaliableSpawnPoints()
        {
            return spawnZones;
        }

        public SpawnPointDescriptor GetSpawnPointByIndex(int index)
        {
            // A point qualifies if it allows the current role: instructorCanSpawn in instructor
            // mode, studentCanSpawn otherwise.
            var spawn = spawnZones[index].GetSpawnPoints().FirstOrDefault(spawn =>
                          (isPi ? spawn.instructorCanSpawn : spawn.studentCanSpawn) &&
                          spawn.vehicles.Exists(vehicle => vehicle.name.Equals(selectedVehicle) && vehicle.canSpawn));
            
            // With no matching point, the first point of the first zone in enumeration order is
            // used, whatever its role and vehicle flags.
            if (spawn.IsNull())
            {
                Debug.LogWarning("No spawnpoint for: " + selectedVehicle + $" PI: {isPi} Student: {!isPi}. Random Spawning");
                spawn = spawnZones.First().Value.GetSpawnPoints().First();
            }
            
            // The requested index is stored even when the fallback point came from another zone.
            CurrentIndex = index;
            return spawn;
        }

        public SpawnPointDescriptor NearestSpawnPoint(Transform target)
        {
            // Distances are measured to whatever point GetSpawnPointByIndex picks for each zone,
            // which may be the fallback point. For example, with distances 10, 4 and 7 to zones 1,
            // 2 and 3, nearestIndex becomes 2 at i = 2 and stays 2 at i = 3.
            int nearestIndex = 1;
            float distanceNear = Vector3.Distance(target.position, GetSpawnPointByIndex(nearestIndex).transform.position);
            for (int i = 2; i <= spawnZones.Values.Count; i++)
            {
                if (distanceNear > Vector3.Distance(target.position, GetSpawnPointByIndex(i).transform.position))
                {
                    nearestIndex = i;
                    distanceNear = Vector3.Distance(target.position, GetSpawnPointByIndex(i).transform.position);
                }
            }

            // The final pick repeats the role and vehicle filter without the fallback, so it
            // returns null when the nearest zone has no matching point.
            var spawn = spawnZones[nearestIndex].GetSpawnPoints().FirstOrDefault(spawn =>
                (isPi ? spawn.instructorCanSpawn : spawn.studentCanSpawn) &&
                spawn.vehicles.Exists(vehicle => vehicle.name.Equals(selectedVehicle) && vehicle.canSpawn));

            return spawn;
        
        }
        
        public global::TrainingManager.TMSpawnPoint GetTmSpawnPointByIndex(int id)
        {
            if (!_tmSpawnPointsDictionary.ContainsKey(id))
            {
                return null;
            }
            return _tmSpawnPointsDictionary[id];
        }
        
        public global::TrainingManager.TMSpawnPoint GetTmSpawnPointByName(string name)
        {
            // Misses are not cached, so a name that is not registered scans every value on each
            // call.
            if (spawnpointByNameCache.ContainsKey(name))
            {
                return spawnpointByNameCache[name];
            }
            global::TrainingManager.TMSpawnPoint sp = _tmSpawnPointsDictionary.Values.FirstOrDefault(sp => sp.Name == name);
            if (sp.IsNotNull())
            {
                spawnpointByNameCache[name] = sp;
            }
            return sp;
        }

        public SpawnPointDescriptor GetSpawnPointDefault()
        {
            return GetSpawnPointByIndex(GetExerciseSpawnIdOrDefault());
        }

        public SpawnPointDescriptor NextSpawnPoint()
        {
            // With three zones and current index 2, (2 + 1) % 4 gives 3. From index 3 it gives 0,
            // which KeepInRange then receives with the range 1 to 3.
            int index = (CurrentIndex + 1) % (numSpawnZones + 1);

            CurrentIndex = (int) MathUtils.KeepInRange(index, 1, numSpawnZones);
            return CurrentSpawnPoint;
        }

        private int GetExerciseSpawnIdOrDefault()
        {
            string spawnPoint;
            // Reads the original parameters, not the modified ones the CurrentIndex setter writes.
            // int.Parse throws FormatException if the stored value is not a number.
            if (ObjectUtil.IsNotNull(_context) && ObjectUtil.IsNotNull(_context.OriginalExerciseParameteres) && _context.OriginalExerciseParameteres.TryGetValue("SPAWN_POINT", out spawnPoint))
            {
                return int.Parse(spawnPoint);
            }
            return 1;
        }


        public void Dispose()
        {
        }

        private void NotifyReady()
        {
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        private void InitializeSpawnPoints()
        {
            // The circulation direction selects which spawn-point prefab is instantiated.
            TCirculationDirection circulationDirection = _localizationService.GetSetting<CirculationDirectionSetting>().CirculationDirectionType;
          
            SpawnPointSetting setting = _configuration.GetSetting<SpawnPointSetting>();
            GameObject spawnPointsGameObject = GameObject.Instantiate(setting.GetSpawnPointPrefab(circulationDirection));
            SpawnZoneDescriptor[] spawnZoneDescriptors = spawnPointsGameObject.GetComponentsInChildren<SpawnZoneDescriptor>();
            foreach (var spawnZoneDescriptor in spawnZoneDescriptors)
            {
                RegisterZone(spawnZoneDescriptor);
            }
        }
    }
}
