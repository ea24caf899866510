using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Vehicles;
using VehicleDynamics;
using VehicleFactory;
using UnityEngine;
using Zenject;
using LaneInfo = TSLaneInfo;

namespace TellaDor.Services
{
    /// <summary>
    /// The scene's traffic. It builds the pool of traffic vehicles through the traffic vehicle
    /// factory (as many of each kind as the traffic setting's proportions of the spawner's amount
    /// ask for) and hands them to the scene's traffic spawner, which places them on the lane network
    /// around the user vehicle; the intensity (0..1) scales how many of them are on the road.
    /// It places accidents, broken cars, crossing entities, barricades, ambushes, army events,
    /// emergency, overtaking and slow vehicles at a distance along the user's lane, and reports the
    /// user's lane, its speed limit and direction through the player finder attached to the user
    /// vehicle.
    /// </summary>
    public class TrafficService : MonoBehaviour, ITrafficService
    {
        private const string logTag = "TrafficService";

        public class ColliderFactory : Factory<EncapsulateColliderUtility> { }
        public class PlayerFinderFactory : Factory<JALTALORTrafficPlayerFinder> { }

        #region Dependencies
        [Inject] private IVehicleService _vehicleService = null;
        [Inject] private TellaDor.Configuration.IConfiguration _configuration = null;
        [Inject] private ITrafficVehicleFactoryService _trafficVehicleFactoryService = null;
        [Inject] private DiContainer _container = null;
        [InjectOptional] private ColliderFactory _encapsuleColliderFactory = null;
        [InjectOptional] private PlayerFinderFactory _playerFinderFactory = null;
        [Inject] private IGameObjectCreationService _gameObjectCreationService = null;
        [Inject] private IContextService _contextService = null;
        [Inject] private TellaDor.SimulatorModes.ISimulatorModes _simMode = null;
        #endregion

        private struct TargetTransform
        {
            public Vector3 position;
            public Quaternion rotation;

            public TargetTransform(Vector3 position, Quaternion rotation)
            {
                this.position = position;
                this.rotation = rotation;
            }
        }

        /// <summary>
        /// Found and cached lazily by TrafficSpawner; stays null when the scene has none.
        /// </summary>
        private JALTALORTrafficSpawner _trafficSpawner;
        private JALTALORTrafficPlayerFinder _playerFinder;
        private TSMainManager _trafficNetworkManager;
        private TrafficSetting _trafficSetting;
        private SceneryService.BasicScenerySetting _basicScenerySetting;
        private GameObject _carsContainer;
        private GameObject _spawnedEntitiesContainer;
        private readonly List<GameObject> _trafficVehicles = new List<GameObject>();
        private readonly Dictionary<TrafficVehicleInfo.Id, int> _maxVehiclePerType = new Dictionary<TrafficVehicleInfo.Id, int>();
        private readonly Dictionary<string, TargetTransform> _netSpawningObjects = new Dictionary<string, TargetTransform>();
        private readonly List<TSTrafficAI> _spawnedEntities = new List<TSTrafficAI>();
        private int _totalCars;
        private float _trafficIntensity = 1f;
        /// <summary>
        /// -1 matches no lane, so the first lane found always counts as a lane change.
        /// </summary>
        private int _lastLane = -1;

        #region ITrafficService properties and events
        public string ServiceName => "TellaDor.Services.TrafficService";
        public bool IsServiceReady { get; private set; }
        public ITrafficVehicleFactoryService FactoryService { get; set; }
        public JALTALORTrafficPlayerFinder PlayerFinder => _playerFinder;
        public JALTALORTrafficSpawner TrafficSpawner
        {
            get
            {
                // Takes the first spawner found; later calls reuse it until the cached reference
                // reads as null.
                if (_trafficSpawner == null)
                    _trafficSpawner = FindObjectsOfType<JALTALORTrafficSpawner>().FirstOrDefault();
                return _trafficSpawner;
            }
        }
        public TSMainManager TsMainManager => _trafficNetworkManager;

        public bool TrafficIntensityLocked { get; set; }

        /// <summary>
        /// Share (0..1) of the traffic vehicles on the road. Changing it while locked does nothing.
        /// </summary>
        public float TrafficIntensity
        {
            get { return _trafficIntensity; }
            set { SetTrafficIntensity(value); }
        }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event Action OnTrafficCleared;
        public event Action OnCrossingEntityCleared;
        public event Action<TCrossingEntityType> OnCrossingEntitySpawned;
        public event Action OnSpawnAccident;
        public event Action OnSpawnBrokenCar;
        public event Action<TVehicleType> OnVehicledSpawned;
        public event Action<float> OnTrafficIntensityChanged;
        public event Action OnVehicleOvertakingSpawned;
        public event Action OnTrafficJamCreated;
        public event Action<TArmyExplosionEvents> OnArmyExplosionSpawned;
        public event Action OnSpawnBarricade;
        public event Action OnSpawnAmbush;
        public event Action<TSLaneInfo> OnUserLaneChange;
        public event Action<TSPoints> PlacedInPriorityNode;
        public event Action<TSPoints> StopWatched;
        public event Action<TSPoints> StopCrossed;
        public event Action<TSPoints> StopFinished;
        public event Action<TSTrafficLight> TrafficLightWatched;
        public event Action<TSTrafficLight> TrafficLightCrossed;
        public event Action<TSTrafficLight> TrafficLightFinished;
        public event Action<LaneInfo> NewNodeReached;
        public event Action<LaneInfo> UpdatedLaneInfo;
        public event Action<VehicleAroundEventsArg> VehicleBehind;
        #endregion

        #region Scene lifecycle
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            FactoryService = _trafficVehicleFactoryService;
            _trafficSetting = _configuration.GetSetting<TrafficSetting>();
            _basicScenerySetting = _configuration.GetSetting<SceneryService.BasicScenerySetting>();

            // Without a spawner, failure is reported and IsServiceReady stays false; nothing else
            // is set up.
            if (TrafficSpawner == null)
            {
                OnServiceFailed?.Invoke(this, 0, 0, $"{ServiceName}: the scene has no traffic spawner");
                return;
            }
            // The spawner gets the container and settings before InitializeMe is called from
            // InitSpawner.
            _trafficSpawner.Container = _container;
            _trafficSpawner.SetSettings(_trafficSetting, _basicScenerySetting);
            _trafficNetworkManager = _trafficSpawner.manager;

            _spawnedEntitiesContainer = new GameObject("SpawnedEntitiesContainer");
            // In replay no user vehicle is subscribed, so there is no player finder, and the lane
            // queries and road placements find nothing.
            if (!_simMode.IsReplayMode())
                _vehicleService.SubscribeVehicleReady(SetVehicleComponents);
            InitializeTrafficLights();
            // The exercise's intensity must be read before the vehicles are created, because
            // InitSpawner applies it, at once when there are no cars.
            ReadExerciseIntensity();
            CreateTrafficVehicles();
        }

        public void FinalizeInScene()
        {
            if (_playerFinder != null)
                _playerFinder.LaneChanged -= OnLaneChanged;
            if (_trafficSpawner != null)
                _trafficSpawner.RemoveAllCars();
            foreach (var vehicle in _trafficVehicles)
            {
                if (vehicle != null)
                    Destroy(vehicle);
            }
            _trafficVehicles.Clear();
            _spawnedEntities.Clear();
            _netSpawningObjects.Clear();
            if (_carsContainer != null)
                Destroy(_carsContainer);
            if (_spawnedEntitiesContainer != null)
                Destroy(_spawnedEntitiesContainer);
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        /// <summary>
        /// Clears the road and the spawned entities and puts the exercise's intensity back.
        /// </summary>
        public IEnumerator Reboot()
        {
            ClearTraffic();
            ClearCrossingEntities();
            // Waits one frame, so the objects passed to Destroy are gone before the intensity is
            // applied again.
            yield return null;
            // Reboot unlocks for a moment so that SetTrafficIntensity is not ignored, then puts
            // the caller's lock back.
            bool locked = TrafficIntensityLocked;
            TrafficIntensityLocked = false;
            ReadExerciseIntensity();
            SetTrafficIntensity(_trafficIntensity);
            TrafficIntensityLocked = locked;
        }

        /// <summary>
        /// The exercise's TRAFFIC_INTENSITY (a 0..1 share, or a 0..100 percentage) when it has one.
        /// </summary>
        private void ReadExerciseIntensity()
        {
            // With no context, no parameter or a value that does not parse, the current intensity
            // stays as it is.
            if (_contextService != null && _contextService.OriginalExerciseParameteres != null
                && _contextService.OriginalExerciseParameteres.TryGetValue("TRAFFIC_INTENSITY", out string value)
                && float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float intensity))
            {
                // Values above 1 are read as percentages: "75" gives 0.75, "0.6" stays 0.6, "1"
                // stays 1, "150" gives 1.5 and is clamped to 1, and negative values become 0.
                _trafficIntensity = Mathf.Clamp01(intensity > 1f ? intensity / 100f : intensity);
            }
        }

        private void InitializeTrafficLights()
        {
            foreach (TSTrafficLight trafficLight in FindObjectsOfType<TSTrafficLight>())
                trafficLight.Initialize();
        }

        private void CreateTrafficVehicles()
        {
            _carsContainer = new GameObject("TrafficCarsContainer");
            // The instructor and the replay make no cars of their own (their orders start no traffic vehicle factory): they
            // show the simulator's, or the recorded ones.
            _totalCars = _simMode.IsInstructorMode() || _simMode.IsReplayMode() ? 0 : CalculateTotalCars();
            // With no cars to build, the spawner starts at once with an empty pool. Otherwise it
            // starts only when OnVehicleCreated has received every requested vehicle.
            if (_totalCars == 0)
            {
                InitSpawner();
                return;
            }
            foreach (var proportion in _trafficSetting.VehiclesIds)
            {
                // A kind missing from the table counts as zero vehicles.
                _maxVehiclePerType.TryGetValue(proportion.Id, out int count);
                for (int i = 0; i < count; i++)
                    _trafficVehicleFactoryService.Create(proportion.Id, OnVehicleCreated);
            }
        }

        /// <summary>
        /// Each kind gets its percentage of the spawner's amount, rounded down.
        /// </summary>
        private int CalculateTotalCars()
        {
            _maxVehiclePerType.Clear();
            int total = 0;
            foreach (var proportion in _trafficSetting.VehiclesIds)
            {
                // For example, 30 cars at 25 percent gives floor(7.5) = 7. Because each kind is
                // rounded down, the total can fall short of the spawner's amount.
                int amount = Mathf.FloorToInt(_trafficSpawner.totalAmountOfCars * proportion.Proportion / 100f);
                _maxVehiclePerType[proportion.Id] = amount;
                total += amount;
            }
            return total;
        }

        private void OnVehicleCreated(GameObject vehicle)
        {
            // Pooled vehicles stay inactive until the spawner puts them on the road.
            vehicle.SetActive(false);
            vehicle.transform.parent = _carsContainer.transform;
            _trafficVehicles.Add(vehicle);
            TrafficParticleEmmiter particles = vehicle.GetComponentInChildren<TrafficParticleEmmiter>();
            if (particles != null)
                particles.Initialize();
            // Compared for equality, so the spawner is started exactly once, when the last
            // requested vehicle arrives.
            if (_trafficVehicles.Count == _totalCars)
                InitSpawner();
        }

        private void InitSpawner()
        {
            // Stops the spawner from starting on its own, so it starts only through InitializeMe
            // with the pool.
            _trafficSpawner.initializeOnStart = false;
            // Amount is set before InitializeMe, so the spawner starts with the intensity's share.
            ApplyIntensity(_trafficIntensity);
            _trafficSpawner.InitializeMe(_trafficVehicles);
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// The user vehicle gets its traffic collider (and one per trailer), and the spawner and
        /// player finder ride with it.
        /// </summary>
        private void SetVehicleComponents()
        {
            IUserVehicle mainVehicle = _vehicleService.MainVehicle;
            if (mainVehicle == null)
                return;
            if (_encapsuleColliderFactory != null)
            {
                AddBoundsCollider(mainVehicle);
                // A null trailer list is treated as no trailers.
                foreach (IUserVehicle trailer in _vehicleService.Trailers ?? new IUserVehicle[0])
                    AddBoundsCollider(trailer);
            }

            _trafficSpawner.transform.position = Vector3.zero;
            mainVehicle.AddChild(_trafficSpawner.transform);

            if (_playerFinderFactory != null)
            {
                _playerFinder = _playerFinderFactory.Create();
                _playerFinder.transform.position = Vector3.zero;
                mainVehicle.AddChild(_playerFinder.transform);
                // The finder is initialised with the lane network before its lane events are
                // listened to.
                _playerFinder.Initialize(_trafficNetworkManager);
                _playerFinder.LaneChanged += OnLaneChanged;
            }
        }

        private void AddBoundsCollider(IUserVehicle vehicle)
        {
            var controller = vehicle.GetComponentInVehicle<VehiclePhysics.VPVehicleController>();
            if (controller == null)
                return;
            EncapsulateColliderUtility ecu = _encapsuleColliderFactory.Create();
            ecu.transform.position = Vector3.zero;
            ecu.transform.rotation = Quaternion.identity;
            vehicle.AddChild(ecu.transform);
            // Measured with the vehicle unrotated, so the bounds follow its own axes.
            Quaternion rotation = controller.transform.rotation;
            controller.transform.rotation = Quaternion.identity;
            // Measured while the vehicle is at identity rotation. Both rotations are then set back
            // to the vehicle's, so the collider turns with it.
            ecu.AddChildBoundsCollider(controller.gameObject, true);
            controller.transform.rotation = rotation;
            ecu.transform.rotation = rotation;
        }

        private void OnLaneChanged(object sender, LaneChangedEventArgs args)
        {
            LaneInfo lane = CurrentLaneInfo();
            if (lane == null)
                return;
            // OnUserLaneChange fires only when the lane index differs from the last one. The node
            // and lane-info events fire on every report.
            if (args.Lane != _lastLane)
            {
                _lastLane = args.Lane;
                OnUserLaneChange?.Invoke(lane);
            }
            NewNodeReached?.Invoke(lane);
            UpdatedLaneInfo?.Invoke(lane);
        }
        #endregion

        #region Intensity and clearing
        public void SetTrafficIntensity(float intensity)
        {
            // A locked intensity ignores the new value and raises no event.
            if (TrafficIntensityLocked)
                return;
            _trafficIntensity = Mathf.Clamp01(intensity);
            ApplyIntensity(_trafficIntensity);
            OnTrafficIntensityChanged?.Invoke(_trafficIntensity);
        }

        /// <summary>
        /// The spawner keeps the share of its vehicles on the road; no intensity clears it.
        /// </summary>
        private void ApplyIntensity(float intensity)
        {
            if (_trafficSpawner == null)
                return;
            // For example, 30 cars at 0.5 gives 15 on the road, and at 0.2 gives 6.
            _trafficSpawner.Amount = Mathf.RoundToInt(_trafficSpawner.totalAmountOfCars * intensity);
            // Lowering Amount alone leaves cars on the road, so an intensity of zero also removes
            // them.
            if (Mathf.Approximately(intensity, 0f))
                ClearTraffic();
        }

        public void ClearTraffic()
        {
            if (_trafficSpawner != null)
                _trafficSpawner.RemoveAllCars();
            OnTrafficCleared?.Invoke();
        }

        public void ClearCrossingEntities()
        {
            if (_spawnedEntitiesContainer != null)
            {
                // Destroy takes effect at the end of the frame, so childCount and the indices stay
                // fixed during this loop.
                for (int i = 0; i < _spawnedEntitiesContainer.transform.childCount; i++)
                    Destroy(_spawnedEntitiesContainer.transform.GetChild(i).gameObject);
            }
            OnCrossingEntityCleared?.Invoke();
        }
        #endregion

        #region Lane queries
        public LaneInfo CurrentLaneInfo()
        {
            // -1 when there is no player finder, which the range check below turns into null.
            int lane = _playerFinder != null ? _playerFinder.laneFound : -1;
            if (_trafficNetworkManager == null || _trafficNetworkManager.lanes == null || lane < 0 || lane >= _trafficNetworkManager.lanes.Length)
                return null;
            return _trafficNetworkManager.lanes[lane];
        }

        /// <summary>
        /// The speed limit of the user's lane; no limit off the network or on a pedestrian lane.
        /// </summary>
        public float GetUserLaneSpeed()
        {
            LaneInfo lane = CurrentLaneInfo();
            // Infinity reads as no speed limit to any caller comparing against it.
            if (lane == null || lane.vehicleType == TSLaneInfo.VehicleType.Pedestrians)
                return float.PositiveInfinity;
            return lane.maxSpeed;
        }

        /// <summary>
        /// Whether driving on the user's lane counts as driving against the traffic; true off the
        /// network.
        /// </summary>
        public bool GetOppDirLane()
        {
            LaneInfo lane = CurrentLaneInfo();
            // Off the network or on a pedestrian lane the answer is true.
            if (lane == null || lane.vehicleType == TSLaneInfo.VehicleType.Pedestrians)
                return true;
            return lane.oppositeDirectionInfraction;
        }

        public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane)
        {
            if (originLane == null || endLane == null || originLane.connectors == null || _trafficNetworkManager == null)
                return null;
            // -1 when endLane is not one of the network's lanes.
            int endIndex = Array.IndexOf(_trafficNetworkManager.lanes, endLane);
            return originLane.connectors.FirstOrDefault(c => c.nextLane == endIndex);
        }

        public void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation)
        {
            // Positive distances are ahead. Zero or negative ones are behind, measured past the
            // trailers: with 12 m of vehicle, -10 walks 22 m back from the user's position.
            if (distance > 0)
                GetPositionAndRotationInFrontOf(distance, out position, out rotation, out _, out _);
            else
                GetPositionAndRotationBehind(VehicleLength() - distance, out position, out rotation, out _, out _);
        }

        /// <summary>
        /// Walks the user's lane forward the distance, going straight on at the lane's end; no
        /// result when the road ends first.
        /// </summary>
        private void GetPositionAndRotationInFrontOf(float distance, out Vector3? position, out Quaternion? rotation, out int lane, out int node)
        {
            position = null;
            rotation = null;
            lane = _playerFinder != null ? _playerFinder.laneFound : -1;
            node = _playerFinder != null ? _playerFinder.pointFound : -1;
            if (!OnNetwork(lane, node))
                return;
            // The world forward direction is kept when no step is taken, for example when the
            // distance is zero or less.
            Vector3 step = Vector3.forward;
            float travelled = 0f;
            // Whole segments are added, so the result is the first lane point at or beyond the
            // distance and can overshoot by up to one segment.
            while (travelled < distance)
            {
                TSLaneInfo info = _trafficNetworkManager.lanes[lane];
                if (node < info.points.Length - 1)
                {
                    step = info.points[node + 1].point - info.points[node].point;
                    travelled += step.magnitude;
                    node++;
                    continue;
                }
                // At a lane's end only a straight connector is followed, so a road that only turns
                // ends the walk with no result.
                TSLaneConnector straight = info.connectors?.FirstOrDefault(c => c.direction == TSLaneConnector.Direction.Straight);
                if (straight == null || !OnNetwork(straight.nextLane, 0))
                    return;
                lane = straight.nextLane;
                node = 0;
            }
            position = _trafficNetworkManager.lanes[lane].points[node].point;
            rotation = Quaternion.LookRotation(step.normalized);
        }

        /// <summary>
        /// Walks the user's lane backwards the distance; no result when the lane starts first.
        /// </summary>
        private void GetPositionAndRotationBehind(float distance, out Vector3? position, out Quaternion? rotation, out int lane, out int node)
        {
            position = null;
            rotation = null;
            lane = _playerFinder != null ? _playerFinder.laneFound : -1;
            node = _playerFinder != null ? _playerFinder.pointFound : -1;
            if (!OnNetwork(lane, node))
                return;
            Vector3 step = Vector3.forward;
            float travelled = 0f;
            TSLaneInfo info = _trafficNetworkManager.lanes[lane];
            // This walk never leaves the user's lane; reaching its first point returns no result.
            while (travelled < distance)
            {
                if (node < 1)
                    return;
                step = info.points[node].point - info.points[node - 1].point;
                travelled += step.magnitude;
                node--;
            }
            // The rotation is the direction of travel along the lane at that point, not the
            // reverse.
            position = info.points[node].point;
            rotation = Quaternion.LookRotation(step.normalized);
        }

        private bool OnNetwork(int lane, int node)
        {
            return _trafficNetworkManager != null && _trafficNetworkManager.lanes != null
                   && lane >= 0 && lane < _trafficNetworkManager.lanes.Length
                   && _trafficNetworkManager.lanes[lane].points != null
                   && node >= 0 && node < _trafficNetworkManager.lanes[lane].points.Length;
        }

        /// <summary>
        /// From the user vehicle to its last trailer.
        /// </summary>
        private float VehicleLength()
        {
            if (_vehicleService.MainVehicle == null || _vehicleService.LastVehicle == null)
                return 0f;
            // A straight-line distance between the two positions, so it is 0 when the last vehicle
            // is the main one.
            return (_vehicleService.MainVehicle.Dynamics.VehicleTransform.Position - _vehicleService.LastVehicle.Dynamics.VehicleTransform.Position).magnitude;
        }

        /// <summary>
        /// Distance ahead for each difficulty: the harder, the less time to react.
        /// </summary>
        private static float DistanceFor(TDifficulty difficulty)
        {
            // Difficulties other than Easy and Hard get 90.
            switch (difficulty)
            {
                case TDifficulty.Easy:
                    return 150f;
                case TDifficulty.Hard:
                    return 40f;
                default:
                    return 90f;
            }
        }
        #endregion

        #region Spawning objects on the road
        public void SpawnAccidentByDifficulty(TDifficulty diff)
        {
            SpawnAccidentByDistance(DistanceFor(diff));
        }

        public void SpawnBrokenCarByDifficulty(TDifficulty diff)
        {
            SpawnBrokenCarByDistance(DistanceFor(diff));
        }

        public void SpawnAccidentByDistance(float distance)
        {
            if (NetSpawnAhead(_trafficSetting.CrashPrefab, distance, false))
                OnSpawnAccident?.Invoke();
        }

        public void SpawnBrokenCarByDistance(float distance)
        {
            if (NetSpawnAhead(_trafficSetting.BrokenCarPrefab, distance, false))
                OnSpawnBrokenCar?.Invoke();
        }

        public void SpawnBarricadeByDifficulty(TDifficulty diff)
        {
            if (NetSpawnAhead(_trafficSetting.BarricadePrefab, DistanceFor(diff), false))
                OnSpawnBarricade?.Invoke();
        }

        public void SpawnAmbushByDifficulty(TDifficulty diff)
        {
            if (NetSpawnAhead(_trafficSetting.AmbushPrefab, DistanceFor(diff), false))
                OnSpawnAmbush?.Invoke();
        }

        public void SpawnArmyExplosionEventByDifficulty(TArmyExplosionEvents cEvent = TArmyExplosionEvents.suspiciousVehicle, TDifficulty diff = TDifficulty.Easy)
        {
            List<GameObject> entities = _trafficSetting.ArmyExplosionEntities;
            // The list must be ordered by the enum's values, because the value is used as the
            // index.
            int index = (int)cEvent;
            if (entities == null || index < 0 || index >= entities.Count)
                return;
            if (NetSpawnAhead(entities[index], DistanceFor(diff), false))
                OnArmyExplosionSpawned?.Invoke(cEvent);
        }

        public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy)
        {
            SpawnCrossingEntityByDistance(cType, DistanceFor(diff));
        }

        public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50f)
        {
            // Takes the first crossing prefab whose movement component has the requested type.
            GameObject prefab = _trafficSetting.CrossingEntities?.Find(item => item.GetComponent<CrossingEntityMovement>() != null && item.GetComponent<CrossingEntityMovement>().Type == cType);
            if (prefab == null)
            {
                Debug.LogWarning($"{logTag} No crossing entity of type {cType}");
                return;
            }
            if (NetSpawnAhead(prefab, distance, true))
                OnCrossingEntitySpawned?.Invoke(cType);
        }

        /// <summary>
        /// Spawns the prefab over the network at the distance ahead: on the lane, or by its side
        /// facing across it for entities that cross the road. False when there is no place.
        /// </summary>
        private bool NetSpawnAhead(GameObject prefab, float distance, bool crossing)
        {
            if (prefab == null)
                return false;
            GetPositionAndRotationInFrontOf(distance, out Vector3? position, out Quaternion? rotation, out _, out _);
            if (position == null || rotation == null)
                return false;
            Vector3 spawnPosition = position.Value;
            Quaternion spawnRotation = rotation.Value;
            if (crossing)
            {
                // Cross(up, forward) is the lane's right, so the entity waits 5 m to the right,
                // facing left across the lane.
                Vector3 side = Vector3.Cross(Vector3.up, spawnRotation * Vector3.forward).normalized;
                spawnPosition += side * 5f;
                spawnRotation = Quaternion.LookRotation(-side);
            }
            // One pending place per prefab name: a later request for the same prefab replaces the
            // place before the first copy arrives.
            _netSpawningObjects[prefab.name] = new TargetTransform(spawnPosition, spawnRotation);
            _gameObjectCreationService.NetCreate(prefab, OnNetSpawn);
            return true;
        }

        private void OnNetSpawn(GameObject spawned)
        {
            // Clones are matched by prefab name without the clone suffix. A spawn with no pending
            // place is destroyed.
            string key = StringUtils.RemoveCloneSuffix(spawned.name);
            if (!_netSpawningObjects.TryGetValue(key, out TargetTransform target))
            {
                _gameObjectCreationService.Destroy(spawned);
                return;
            }
            spawned.transform.position = target.position;
            spawned.transform.rotation = target.rotation;
            spawned.transform.parent = _spawnedEntitiesContainer.transform;
        }
        #endregion

        #region Spawning vehicles
        /// <summary>
        /// A car of the kind somewhere the user will reach in the given seconds at its speed.
        /// </summary>
        public bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5f)
        {
            Rigidbody body = _vehicleService.MainVehicle != null ? _vehicleService.MainVehicle.Dynamics.VehicleTransform.Transform.GetComponentInParent<Rigidbody>() : null;
            // Speed is never taken below 5 m/s. At 20 m/s and 5 s the car goes 100 m ahead, and a
            // stopped user gets 25 m.
            float speed = body != null ? Mathf.Max(body.velocity.magnitude, 5f) : 5f;
            GetPositionAndRotationInFrontOf(speed * time, out Vector3? position, out Quaternion? rotation, out int lane, out int node);
            if (position == null)
                return false;
            TrafficVehicleInfo.Id id = _trafficSetting.VehiclesIds.Count > 0 ? _trafficSetting.VehiclesIds[0].Id : default(TrafficVehicleInfo.Id);
            _trafficVehicleFactoryService.Create(id, vehicle => PlaceOnLane(vehicle, position.Value, rotation.Value, lane, node));
            OnVehicledSpawned?.Invoke(vType);
            return true;
        }

        public void SpawnVehicleByDistance(TrafficVehicleInfo.Id vehicleId, float distance = 10f, bool isEmergencyCar = false)
        {
            // The place is counted from the last trailer, and the car follows the lane from the
            // next point, towards the user.
            GetPositionAndRotationBehind(VehicleLength() + distance, out Vector3? position, out Quaternion? rotation, out int lane, out int node);
            if (position == null || rotation == null)
                return;
            _trafficVehicleFactoryService.Create(vehicleId, vehicle =>
            {
                PlaceOnLane(vehicle, position.Value, rotation.Value, lane, node + 1);
                if (isEmergencyCar)
                {
                    _trafficSpawner.AddEmercencyVehicleToSpawned(vehicle);
                    var lights = vehicle.GetComponent<EmergencyCarLightsController>();
                    if (lights != null)
                        lights.enabled = true;
                    foreach (AudioSource source in vehicle.GetComponentsInChildren<AudioSource>())
                        source.enabled = true;
                }
            });
            OnVehicledSpawned?.Invoke(isEmergencyCar ? TVehicleType.emergency : TVehicleType.car);
        }

        public void SpawnVehicleForOvertaking(float obstacleDistance)
        {
            if (SpawnSlowVehicleAhead(obstacleDistance, true))
                OnVehicleOvertakingSpawned?.Invoke();
        }

        public void SpawnSlowVehicle(float obstacleDistance)
        {
            SpawnSlowVehicleAhead(obstacleDistance, false);
        }

        private bool SpawnSlowVehicleAhead(float distance, bool forOvertaking)
        {
            GetPositionAndRotationInFrontOf(distance, out Vector3? position, out Quaternion? rotation, out int lane, out int node);
            // Fails with no place ahead or with no vehicle kinds configured.
            if (position == null || _trafficSetting.VehiclesIds.Count == 0)
                return false;
            _trafficVehicleFactoryService.Create(_trafficSetting.VehiclesIds[0].Id, vehicle =>
            {
                PlaceOnLane(vehicle, position.Value, rotation.Value, lane, node);
                if (forOvertaking)
                    _trafficSpawner.AddOvertakingVehicleToSpawned(vehicle, _spawnedEntitiesContainer);
            });
            return true;
        }

        /// <summary>
        /// A queue of traffic vehicles ahead of the user, one every ten metres.
        /// </summary>
        public void CreateTrafficJam()
        {
            if (_trafficSetting.VehiclesIds.Count == 0)
                return;
            int created = 0;
            // Places go at 40, 50, ... 120 m, so at most 9 vehicles. The queue stops at the first
            // place off the road, and the kinds are used in turn.
            for (float distance = 40f; distance <= 120f; distance += 10f)
            {
                GetPositionAndRotationInFrontOf(distance, out Vector3? position, out Quaternion? rotation, out int lane, out int node);
                if (position == null)
                    break;
                TrafficVehicleInfo.Id id = _trafficSetting.VehiclesIds[created % _trafficSetting.VehiclesIds.Count].Id;
                // Each lambda captures the values of its own iteration, so every vehicle gets its
                // own place.
                _trafficVehicleFactoryService.Create(id, vehicle => PlaceOnLane(vehicle, position.Value, rotation.Value, lane, node));
                created++;
            }
            if (created > 0)
                OnTrafficJamCreated?.Invoke();
        }

        /// <summary>
        /// A train on the railway lane of the scene's level crossing.
        /// </summary>
        public void SpawnTrainInLevelCrossing()
        {
            LevelCrossingDescriptor crossing = FindObjectOfType<LevelCrossingDescriptor>();
            // The crossing's lane must exist and have at least one point.
            if (crossing == null || !OnNetwork(crossing.lane, 0))
                return;
            SpawnTrafficEntity(TSLaneInfo.VehicleType.Train, crossing.lane);
            OnVehicledSpawned?.Invoke(TVehicleType.rigidtruck);
        }

        private void PlaceOnLane(GameObject vehicle, Vector3 position, Quaternion rotation, int lane, int node)
        {
            // Kept inactive while it is moved and handed to the spawner, then shown.
            vehicle.SetActive(false);
            vehicle.transform.parent = _spawnedEntitiesContainer.transform;
            var ai = vehicle.GetComponent<JALTALORTrafficAI>();
            // Only vehicles with traffic AI on a real lane are handed to the spawner; the rest are
            // just put in place.
            if (ai != null && lane >= 0)
                _trafficSpawner.AddCarAtPositionWithRotation(ai, position, rotation, lane, Mathf.Max(node, 0));
            else
            {
                vehicle.transform.position = position;
                vehicle.transform.rotation = rotation;
            }
            vehicle.SetActive(true);
            TrafficParticleEmmiter particles = vehicle.GetComponentInChildren<TrafficParticleEmmiter>();
            if (particles != null)
                particles.Initialize();
        }
        #endregion

        #region Traffic entities
        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex)
        {
            SpawnTrafficEntity(trafficentityType, laneindex, out TSTrafficAI _);
        }

        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity)
        {
            entity = null;
            if (!OnNetwork(laneindex, 0))
                return;
            TSLaneInfo lane = _trafficNetworkManager.lanes[laneindex];
            // A lane with a single point faces world forward.
            Vector3 direction = lane.points.Length > 1 ? lane.points[1].point - lane.points[0].point : Vector3.forward;
            SpawnTrafficEntity(trafficentityType, lane.points[0].point, Quaternion.LookRotation(direction.normalized), laneindex, 0, out entity);
        }

        /// <summary>
        /// Takes a pooled traffic vehicle whose lane kinds include the type and puts it at the
        /// place, following the lane from the point.
        /// </summary>
        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, Vector3 pos, Quaternion rot, int laneIndex, int pointIndex, out TSTrafficAI entity)
        {
            entity = null;
            GameObject pooled = _trafficVehicles.FirstOrDefault(v => v != null && !v.activeSelf && v.GetComponent<JALTALORTrafficAI>() != null);
            // No inactive pooled vehicle with AI is left, so entity stays null.
            if (pooled == null)
                return;
            PlaceOnLane(pooled, pos, rot, laneIndex, pointIndex);
            entity = pooled.GetComponent<JALTALORTrafficAI>();
            _spawnedEntities.Add(entity);
        }

        public void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex)
        {
            if (vehicleAi == null || !OnNetwork(laneindex, 0))
                return;
            TSLaneInfo lane = _trafficNetworkManager.lanes[laneindex];
            Vector3 direction = lane.points.Length > 1 ? lane.points[1].point - lane.points[0].point : Vector3.forward;
            PlaceOnLane(vehicleAi.gameObject, lane.points[0].point, Quaternion.LookRotation(direction.normalized), laneindex, 0);
            _spawnedEntities.Add(vehicleAi);
        }

        public IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, int laneindex, CoroutineResult<TSTrafficAI> output)
        {
            if (!OnNetwork(laneindex, 0))
                yield break;
            TSLaneInfo lane = _trafficNetworkManager.lanes[laneindex];
            Vector3 direction = lane.points.Length > 1 ? lane.points[1].point - lane.points[0].point : Vector3.forward;
            IEnumerator<float> spawn = SpawnTrafficEntity(trafficentityType, lane.points[0].point, Quaternion.LookRotation(direction.normalized), laneindex, 0, output);
            while (spawn.MoveNext())
                yield return spawn.Current;
        }

        /// <summary>
        /// Creates a vehicle of the kind through the factory and waits for it; output holds its
        /// AI once the coroutine ends (null when the factory gave nothing).
        /// </summary>
        public IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, Vector3 pos, Quaternion rot, int laneindex, int pointIndex, CoroutineResult<TSTrafficAI> output)
        {
            GameObject created = null;
            bool done = false;
            // The factory may call back before Create returns; done is checked before waiting, so
            // no frame is lost then.
            _trafficVehicleFactoryService.Create(trafficentityType, vehicle =>
            {
                created = vehicle;
                done = true;
            });
            // Waits as long as the factory has not called back.
            while (!done)
                yield return CoroutineUtils.WaitForTheNextFrame();
            if (created == null)
                yield break;
            PlaceOnLane(created, pos, rot, laneindex, pointIndex);
            TSTrafficAI ai = created.GetComponent<TSTrafficAI>();
            if (ai != null)
                _spawnedEntities.Add(ai);
            if (output != null)
                output.result = ai;
        }

        public void ReleaseTrafficEntity(TSTrafficAI entity)
        {
            if (entity == null)
                return;
            _spawnedEntities.Remove(entity);
            // Only the pooled cars are the spawner's; one made by the factory for the caller is not.
            if (_trafficVehicles.Contains(entity.gameObject))
                _trafficSpawner.RemoveCar(entity);
            // Factory-made vehicles are destroyed. Pooled ones are only deactivated, so the
            // spawner can use them again.
            if (!_trafficVehicles.Contains(entity.gameObject))
                _gameObjectCreationService.Destroy(entity.gameObject);
            else
                entity.gameObject.SetActive(false);
        }
        #endregion
    }
}
