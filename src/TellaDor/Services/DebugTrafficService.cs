/*
 * Sets up and runs a scene's traffic service. At scene start it reads the traffic and scenery
 * settings, hands them to the first traffic spawner found in the scene, and attaches collider and
 * player-finder helpers to the user vehicle unless the simulator is in replay mode. It also pairs
 * logic traffic lights with graphic ones and asks the vehicle factory for a pool of traffic cars
 * split by configured proportions. Once every requested car has come back through the factory
 * callback, the pool goes to the spawner and the service reports itself ready. Spawn requests walk
 * the lane network from the lane and point the player finder last found, then place crashes,
 * broken cars, crossing entities or extra vehicles there. Lane events from the player finder and
 * reserve points are raised again as this service's own events.
 */
using System;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehicleFactory;
using TMPro;
using LaneInfo = TSLaneInfo;

namespace TellaDor.Services
{
        /// <summary>
        /// A MonoBehaviour that receives its dependencies by Zenject field injection; the [Inject]
        /// method further down runs after those fields are filled, so it can use _vehicleService at
        /// once.
        /// </summary>
        public class DebugTrafficService : MonoBehaviour, ITrafficService
        {
            public string ServiceName
            {
                get { return "ITrafficService"; }
            }
            /// <summary>
            /// Turns true only in CheckServiceInitialized, after the spawner has received the full
            /// vehicle pool.
            /// </summary>
            public bool IsServiceReady { get; private set; }

            public ITrafficVehicleFactoryService FactoryService { get; set; }

            /// <summary>
            /// Every lane walk below reads laneFound and pointFound from whatever finder this
            /// holds. Setting it does not move the LaneChanged subscription made in
            /// SetVehicleComponents.
            /// </summary>
            public JALTALORTrafficPlayerFinder PlayerFinder
            {
                get { return _playerFinder; }
                set
                {
                    _playerFinder = value;
                }
            }

            private JALTALORTrafficSpawner _trafficSpawner = null;
            /// <summary>
            /// Looked up lazily. Many methods read _trafficSpawner directly, so they depend on this
            /// getter having run once; InitializeInScene does that first. It can still return null
            /// when the scene has no spawner.
            /// </summary>
            public JALTALORTrafficSpawner TrafficSpawner
            {
                get
                {
                    // ObjectUtil.IsNull is used rather than a plain null test, so a destroyed
                    // Unity object should also count as missing and trigger a new search.
                    if (ObjectUtil.IsNull(_trafficSpawner))
                    {
                        FindTrafficSpawner();
                    }
                    return _trafficSpawner;
                }
            }





        /// <summary>
        /// The fields below are filled by the Zenject container before the [Inject] method runs;
        /// their null initialisers only apply when the object is built outside injection.
        /// </summary>
        [Inject]
            private IVehicleService _vehicleService = null;
            [Inject]
            private IGlobalSceneryService _globalSceneryService = null;
            [Inject]
            private TellaDor.Configuration.IConfiguration _configuration = null;
            [Inject]
            private ITrafficVehicleFactoryService _trafficVehicleFactoryService = null;
            [Inject]
            private DiContainer _container = null;
            [Inject]
            private ColliderFactory _encapsuleColliderFactory = null;
            [Inject]
            private PlayerFinderFactory _playerFinderFactory = null;
            [Inject]
            private IGameObjectCreationService _gameObjectCreationService = null;
            [Inject]
            private IContextService _contextService = null;
            [Inject]
            private TellaDor.SimulatorModes.ISimulatorModes simMode = null;

            [Inject]
            private IInputService _inputService = null;

            /// <summary>
            /// Zenject factories, so the collider utility and player finder built in
            /// SetVehicleComponents are created through the container and get their own injections.
            /// </summary>
            public class ColliderFactory : Factory<EncapsulateColliderUtility> { }
            public class PlayerFinderFactory : Factory<JALTALORTrafficPlayerFinder> { }

            private JALTALORTrafficPlayerFinder _playerFinder = null;
            private SMKPlayerReservePoints _playerReservePoints = null;
            private TSMainManager _trafficNetworkManager = null;
            private GameObject _carsContainer = null;
            private GameObject _spawnedEntitiesContainer = null;
            /// <summary>
            /// Number of pooled cars requested from the factory; OnVehicleCreated compares the pool
            /// size against it to know when every car has arrived.
            /// </summary>
            private int _totalcars = 0;
            private List<GameObject> _trafficVehicles = new List<GameObject>();
            /// <summary>
            /// Readiness counter pair: CheckServiceInitialized declares the service ready when
            /// systemsInitialized reaches systemsToInitialize.
            /// </summary>
            private int systemsToInitialize = 1;
            private int systemsInitialized = 0;
            /// <summary>
            /// Per-vehicle-id car counts, rebuilt by CalculateTotalCars and read by
            /// CreateTrafficVehicles.
            /// </summary>
            private Dictionary<TrafficVehicleInfo.Id, int> _maxVehiclePerType = new Dictionary<TrafficVehicleInfo.Id, int>();
            private LogicTrafficLight[] _TrafficLightList;
            private TrafficSetting _trafficSetting;
            private TellaDor.Services.SceneryService.BasicScenerySetting _basicScenerySetting;
            public TSMainManager TsMainManager { get; }

            /// <summary>
            /// Pose saved for an object requested over the network, with optional lane and point
            /// indices that default to -1 when not given.
            /// </summary>
            private struct TargetTransform
            {
                public Vector3 position;
                public Quaternion rotation;
                public int laneIndex;
                public int pointIndex;
                public TargetTransform(Vector3 position, Quaternion rotation, int laneIndex = -1, int pointIndex = -1)
                {
                    this.position = position;
                    this.rotation = rotation;
                    this.laneIndex = laneIndex;
                    this.pointIndex = pointIndex;
                }
            }
            /// <summary>
            /// Pending poses keyed by prefab name. A second request for the same prefab before the
            /// first object arrives overwrites the pose, and entries are never removed.
            /// </summary>
            private Dictionary<string, TargetTransform> _netSpawningObjects = new Dictionary<string, TargetTransform>();
            /// <summary>
            /// Pending pose for SpawnVehicleByDistance, written there and read later by
            /// OnVehicleSpawn or OnEmergencySpawn. A newer request overwrites it before an older
            /// callback runs.
            /// </summary>
            private Vector3? _targetposition = null;
            private Quaternion? _targetrotation = null;
            private int? _pointindex = null;
            private int? _laneindex = null;
            /// <summary>
            /// Dynamics of the last vehicle in the user's rig, captured in OnVehicleReady;
            /// CalculateVehicleLength needs it set.
            /// </summary>
            private IVehicle _lastVehicleQuery;
            /// <summary>
            /// State for GetOppDirLane: res holds the last answer, which is returned when the lane
            /// check is skipped.
            /// </summary>
            private bool res = true;
            int lane;
            int pastLane = -1;
            /// <summary>
            /// Keeps the first spawner in the array FindObjectsOfType returns. The loop breaks
            /// after one item; when none exist, _trafficSpawner is left unchanged.
            /// </summary>
            public void FindTrafficSpawner()
            {
                JALTALORTrafficSpawner[] trafficSpawners = FindObjectsOfType<JALTALORTrafficSpawner>();
                foreach (JALTALORTrafficSpawner trafficSpawner in trafficSpawners)
                {
                    _trafficSpawner = trafficSpawner;
                    break;
                }

            }
            #region Events_CAR_SPAWN/Despawn

            /// <summary>
            /// Event called when the broken car has been spawned and is ready to use.
            /// </summary>
            public event Action OnSpawnBrokenCar = null;

            /// <summary>
            /// Event called when a traffic vehicle has been spawned and is ready to use.
            /// </summary>
            public event Action<TVehicleType> OnVehicledSpawned = null;

            /// <summary>
            /// Event called when <see cref="TrafficIntensity"/> has been changed.
            /// </summary>
            public event Action<float> OnTrafficIntensityChanged = null;
            #endregion
            #region Events_CLEAR

            /// <summary>
            /// Event called when the traffic has been cleared.
            /// </summary>
            public event Action OnTrafficCleared = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when the traffic entities has been cleared.
            /// </summary>
            public event Action OnCrossingEntityCleared = null;

            #endregion
            /// <summary>
            /// Gets or sets lock traffic intensity. If true, the intensity can not be updated by other modules.
            /// </summary>
            public bool TrafficIntensityLocked { get; set; }

            public float TrafficIntensity { get; set; }
            #region Events_CROSSING/ACCIDENT/AMBUSH/BARRICADE/TRAIN

            /// <inheritdoc />
            /// <summary>
            /// Event called when a traffic crossing entity has been spawned and is ready to use.
            /// </summary>
            public event Action<TCrossingEntityType> OnCrossingEntitySpawned = null;

            /// <summary>
            /// Event called when accident has been spawned
            /// </summary>
            public event Action OnSpawnAccident = null;

            #endregion
            #region Events_LANE

            /// <inheritdoc />
            /// <summary>
            /// Event called when the using is performing a lane change.
            /// </summary>
            public event Action<TSLaneInfo> OnUserLaneChange = null;

            #endregion
            #region Events_STOP

            /// <inheritdoc />
            /// <summary>
            /// Event called when the user stops on a spot stopConnector.
            /// </summary>
            public event Action<TSLaneInfo, int> OnUserStopSpot = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when the user enter on a node after a spot stopConnector.
            /// </summary>
            public event Action<TSLaneInfo, int> OnUserStopNextNodeEnter = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when the user stops on a spot trafficLight.
            /// </summary>
            public event Action<TSTrafficLight, int> OnUserTrafficLightEnter = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when the user enter on a node after a spot trafficLight.
            /// </summary>
            public event Action<TSTrafficLight, int> OnUSerTrafficLightNextNodeEnter = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when a reserved node has been stepped.
            /// </summary>
            public event Action<TSLaneInfo, int> OnReservedNodeStep = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when the user stops on a spot yieldConnector.
            /// </summary>
            public event Action<TSLaneInfo, int> OnUserYieldSpot = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when the user enter on a node after a spot yieldConnector.
            /// </summary>
            public event Action<TSLaneInfo, int> OnUserYieldNextNodeEnter = null;
            /// <summary>
            /// Event called when a priority node has been placed
            /// </summary>
            public event Action<TSPoints> PlacedInPriorityNode = null;
            /// <summary>
            /// Event called when a stop node has been watched
            /// </summary>
            public event Action<TSPoints> StopWatched = null;
            /// <summary>
            /// Event called when a stop node has been crossed by a traffic entity
            /// </summary>
            public event Action<TSPoints> StopCrossed = null;
            /// <summary>
            /// Event called when a stop node has been finished
            /// </summary>
            public event Action<TSPoints> StopFinished = null;
            /// <summary>
            /// Event called when a traffic light node has been watched
            /// </summary>
            public event Action<TSTrafficLight> TrafficLightWatched = null;
            /// <summary>
            /// Event called when a traffic light node has been crossed by a traffic entity
            /// </summary>
            public event Action<TSTrafficLight> TrafficLightCrossed = null;
            /// <summary>
            /// Event called when a traffic light node has been finished
            /// </summary>
            public event Action<TSTrafficLight> TrafficLightFinished = null;

    #endregion
    #region Events_NODE

    /// <inheritdoc />
    /// <summary>
    /// Event called when a new node has been reached by the player.
    /// </summary>
    public event Action<LaneInfo> NewNodeReached = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when the player position at the traffic lane has been updated.
            /// </summary>
            public event Action<LaneInfo> UpdatedLaneInfo = null;
            #endregion
            #region Events_LaneInfringent

            /// <inheritdoc />
            /// <summary>
            /// Event called when some vehicle appears behind a supernumerary car.
            /// </summary>
            public event Action<VehicleAroundEventsArg> VehicleBehind = null;
            #endregion

            /// <inheritdoc />
            /// <summary>
            /// Event called when a vehicle for overtaking has been spawned.
            /// </summary>
            public event Action OnVehicleOvertakingSpawned = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when a traffic jam is created.
            /// </summary>
            public event Action OnTrafficJamCreated = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when a suspicious entity has been spawned and is ready.
            /// </summary>
            public event Action<TArmyExplosionEvents> OnArmyExplosionSpawned = null;
            /// <inheritdoc />
            /// <summary>
            /// Event called when the a barricade has been spawned.
            /// </summary>
            public event Action OnSpawnBarricade = null;

            /// <inheritdoc />
            /// <summary>
            /// Event called when the an ambush has been spawned.
            /// </summary>
            public event Action OnSpawnAmbush = null;

            /// <inheritdoc />
            public event ServiceReady OnServiceReady = null;

            /// <inheritdoc />
            public event ServiceInitializationFailed OnServiceFailed = null;

            /// <summary>
            /// Subscribes to vehicle readiness, which supplies _lastVehicleQuery, and to spawn
            /// completion, which initialises the player finder with the lane network.
            /// </summary>
            [Inject]
            private void Inject()
            {
                _vehicleService.SubscribeVehicleReady(OnVehicleReady);
                _vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
            }


            /// <summary>
            /// The null checks are needed because SetVehicleComponents, which creates the finder
            /// and reserve points and subscribes to them, is skipped in replay mode.
            /// </summary>
            private void OnDestroy()
            {
                _vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
                if (_playerFinder != null)
                    _playerFinder.LaneChanged -= OnPointChanged;
                if (_playerReservePoints != null)
                {
                    _playerReservePoints.StopConnectorFound -= OnStopConnectorFound;
                    _playerReservePoints.TrafficLightFound -= OnTrafficLightFound;

                }
            }

            /// <summary>
            /// Order matters. Settings are read before SetSettings. The spawner property access
            /// fills _trafficSpawner before its manager is read. The entity container exists before
            /// any spawn callback parents objects to it. CreateTrafficVehicles sizes the pool from
            /// the spawner's Amount as it stands at that moment, because SetTrafficIntensity() only
            /// sets Amount afterwards.
            /// </summary>
            public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
            {
                _trafficSetting =
                    _configuration.GetSetting<TrafficSetting>();
                _basicScenerySetting = _configuration.GetSetting<TellaDor.Services.SceneryService.BasicScenerySetting>();

                // First use of the TrafficSpawner getter, which runs the scene search if needed;
                // the spawner is given the DI container.
                TrafficSpawner.Container = _container;

              
                TrafficSpawner.SetSettings(_trafficSetting, _basicScenerySetting);

                // Reads the field directly; the TrafficSpawner getter calls above have already
                // filled it.
                _trafficNetworkManager = _trafficSpawner.manager;
                    // In replay mode no collider, player finder or reserve points are created, so
                    // _playerFinder stays null unless the PlayerFinder setter supplies one, and
                    // the position walks below dereference it.
                    if (!simMode.IsReplayMode())
                {
                    SetVehicleComponents();
                }
  
                InitializeTrafficLights();


                // Parent for crossing entities, crashes, broken cars and extra vehicles.
                // ClearCrossingEntities destroys its children.
                _spawnedEntitiesContainer = new GameObject("SpawnedEntitiesContainer");
                CreateTrafficVehicles();
                SetTrafficIntensity();
            }

            public void OnExerciseEndInScene()
            {
            }

        /// <summary>
        /// Matches each logic light to the graphic light with the same ID through a dictionary.
        /// Dictionary.Add throws if two graphic lights share an ID, and a logic light without a
        /// match is left uninitialised. Every network traffic light is then initialised on its own.
        /// </summary>
        private void InitializeTrafficLights()
        {
            _TrafficLightList = FindObjectsOfType<LogicTrafficLight>();
            GraphicTrafficLight[] _graphicTrafficLights = FindObjectsOfType<GraphicTrafficLight>();

            Dictionary<int, GraphicTrafficLight> dictionary = new Dictionary<int, GraphicTrafficLight>();
            foreach (GraphicTrafficLight graphicTL in _graphicTrafficLights)

            {
                dictionary.Add(graphicTL.ID, graphicTL);
            }

            foreach (LogicTrafficLight logicTL in _TrafficLightList)
            {

                if (dictionary.TryGetValue(logicTL._id, out GraphicTrafficLight graphTL))
                {
                    logicTL.InitializeTrafficLight(graphTL);
                }
            }
            TSTrafficLight[] _nettrafficlights = UnityEngine.Object.FindObjectsOfType<TSTrafficLight>();

            foreach (TSTrafficLight tl in _nettrafficlights)
            {

                tl.Initialize();


            }
        }

            public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType)
            {
  

            }

        

        /// <summary>
        /// Removes every car through the spawner and then raises OnTrafficCleared.
        /// </summary>
        public void ClearTraffic()
            {
                _trafficSpawner.RemoveAllCars();
                if (OnTrafficCleared != null) OnTrafficCleared();

            }


           


                /// <summary>
                /// Unity's Destroy is deferred to the end of the frame, so childCount and the child
                /// indices stay stable while this loop runs and every child is reached.
                /// </summary>
                public void ClearCrossingEntities()
            {
                for (int i = 0; i < _spawnedEntitiesContainer.transform.childCount; i++)
                {
                    Destroy(_spawnedEntitiesContainer.transform.GetChild(i).gameObject);
                }

                if (OnCrossingEntityCleared != null) OnCrossingEntityCleared();
            }



            /// <summary>
            /// Acts only when the exercise parameters contain SCENARIO. Amount becomes the
            /// spawner's total scaled by the clamped intensity, for example 40 cars at 0.5 gives
            /// 20, and 1.7 is clamped to 1 and gives 40. A scenario equal to "testland" in any case
            /// gives 0. An intensity near zero also clears the existing cars.
            /// </summary>
            public void SetTrafficIntensity(float intensity)
            {

                if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out string scenario))
                {
                _trafficSpawner.Amount = scenario.ToLower()=="testland" ? 0 : Mathf
                        .RoundToInt(_trafficSpawner.totalAmountOfCars * Mathf.Clamp(intensity, 0, 1));
                    if (Mathf.Approximately(intensity, 0))
                    {
                        ClearTraffic();
                    }

                    if (OnTrafficIntensityChanged != null) OnTrafficIntensityChanged(intensity);
                }
            }

            /// <summary>
            /// The difficulty is not read; the broken car goes 100 units along the lanes ahead. The
            /// pose is stored under the prefab name before NetCreate, so OnNetSpawn can find it
            /// when the object arrives. The event fires right after the request, not on arrival.
            /// </summary>
            public void SpawnBrokenCarByDifficulty(TDifficulty diff)
            {
                Vector3? position;
                Quaternion? rotation;
                GetPositionAndRotationInFrontOf(100, out position, out rotation);
                if (position != null && rotation != null)
                {
                    _netSpawningObjects[_trafficSetting.BrokenCarPrefab.name] = new TargetTransform(position.Value, rotation.Value);
                    _gameObjectCreationService.NetCreate(_trafficSetting.BrokenCarPrefab, OnNetSpawn);
                    if (OnSpawnBrokenCar != null) OnSpawnBrokenCar();
                }
            }

            /// <inheritdoc />
            public void SpawnAccidentByDifficulty(TDifficulty diff)
            {
                // Same flow as the broken car, with the crash prefab and the same fixed 100 units
                // ahead; diff is not read.
                Vector3? position;
                Quaternion? rotation;
                GetPositionAndRotationInFrontOf(100, out position, out rotation);
                if (position != null && rotation != null)
                {
                    _netSpawningObjects[_trafficSetting.CrashPrefab.name] = new TargetTransform(position.Value, rotation.Value);
                    _gameObjectCreationService.NetCreate(_trafficSetting.CrashPrefab, OnNetSpawn);
                    if (OnSpawnAccident != null) OnSpawnAccident();
                }
            }
            /// <summary>
            /// Places the crash prefab the given distance ahead along the lanes. Nothing is spawned
            /// and no event is raised when the walk finds no position.
            /// </summary>
            public void SpawnAccidentByDistance(float distance)
            {
                Vector3? position;
                Quaternion? rotation;
                GetPositionAndRotationInFrontOf(distance, out position, out rotation);
                if (position != null && rotation != null)
                {
                    _netSpawningObjects[_trafficSetting.CrashPrefab.name] = new TargetTransform(position.Value, rotation.Value);
                    _gameObjectCreationService.NetCreate(_trafficSetting.CrashPrefab, OnNetSpawn);
                    if (OnSpawnAccident != null) OnSpawnAccident();
                }
            }
            /// <summary>
            /// Broken-car counterpart of SpawnAccidentByDistance: nothing is spawned when the
            /// forward walk fails.
            /// </summary>
            public void SpawnBrokenCarByDistance(float distance)
            {
                Vector3? position;
                Quaternion? rotation;
                GetPositionAndRotationInFrontOf(distance, out position, out rotation);
                if (position != null && rotation != null)
                {
                    _netSpawningObjects[_trafficSetting.BrokenCarPrefab.name] = new TargetTransform(position.Value, rotation.Value);
                    _gameObjectCreationService.NetCreate(_trafficSetting.BrokenCarPrefab, OnNetSpawn);
                    if (OnSpawnBrokenCar != null) OnSpawnBrokenCar();
                }
            }

        /// <summary>
        /// The requested gap is measured from the rear of the user's rig. With distance 10 and 12
        /// units between the main and last vehicle, the walk goes 22 units back. The walk's results
        /// go into the shared pending fields read by the spawn callbacks. The spawned event fires
        /// when the request is made.
        /// </summary>
        public void SpawnVehicleByDistance(TrafficVehicleInfo.Id vehicleId, float distance = 10f,
            bool isEmergencyCar = false)
        {
            distance = CalculateVehicleLength() + distance;
            GetPositionAndRotationBehind(distance, out _targetposition, out _targetrotation,out _pointindex,out _laneindex);
            if (_targetposition != null && _targetrotation != null && _laneindex!=null && _pointindex!=null)
            {
                // Emergency vehicles get the callback that also turns on their lights, particles
                // and audio.
                Action<GameObject> action = OnVehicleSpawn;
                if (isEmergencyCar)
                    action = OnEmergencySpawn;
                _trafficVehicleFactoryService.Create(vehicleId, action);
                if (OnVehicledSpawned != null) OnVehicledSpawned(isEmergencyCar ? TVehicleType.emergency : TVehicleType.car);
            }
        }

        /// <summary>
        /// Places the first prefab in CrossingEntities whose CrossingEntityMovement type matches
        /// cType. The prefab's name is the key OnNetSpawn uses to find the pose.
        /// </summary>
        public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian,
            float distance = 50f)
            {
                Vector3? position;
                Quaternion? rotation;
                GetPositionAndRotationCrossEntity(distance, out position, out rotation);
                if (position != null && rotation != null)
                {
                    GameObject prefab = _trafficSetting.CrossingEntities
                        .Find(item => item.GetComponent<CrossingEntityMovement>().Type == cType);
                    _netSpawningObjects[prefab.name] = new TargetTransform(position.Value, rotation.Value);
                    _gameObjectCreationService.NetCreate(prefab, OnNetSpawn);

                    if (OnCrossingEntitySpawned != null) OnCrossingEntitySpawned(cType);
                }
            }

            /// <summary>
            /// A positive distance places ahead. Zero or a negative distance places behind,
            /// measured from the rear of the rig: -15 with a 12-unit rig walks 27 units back.
            /// </summary>
            public void GetPositionRelativeToUserVehicle(float distance, out Vector3? position,
                out Quaternion? rotation)
            {
                if (distance > 0)
                {
                    GetPositionAndRotationInFrontOf(distance, out position, out rotation);
                }
                else
                {
                    distance = CalculateVehicleLength() + (-distance);
                    GetPositionAndRotationBehind(distance, out position, out rotation);
                }
            }

            /// <summary>
            /// Straight-line distance between the main vehicle and the last vehicle of the rig,
            /// used as the rig's length. It requires OnVehicleReady to have set _lastVehicleQuery.
            /// </summary>
            private float CalculateVehicleLength()
            {
                Vector3 player_position = _vehicleService.MainVehicle.Dynamics.VehicleTransform.Position;
                Vector3 lastvehicle_position = _lastVehicleQuery.VehicleTransform.Position;
                return (player_position - lastvehicle_position).magnitude;
            }

            /// <summary>
            /// Gives the player finder the lane network once the user's vehicles exist. No finder
            /// exists in replay mode.
            /// </summary>
            private void OnCompletedVehicleSpawned()
            {
                if (_playerFinder != null)
                    _playerFinder.Initialize(_trafficNetworkManager);
            }

            private void OnVehicleReady()
            {
                // The last vehicle of the rig, such as a trailer, is the reference point for
                // distances measured behind the user.
                _lastVehicleQuery = _vehicleService.LastVehicle.Dynamics;
            }

            /// <summary>
            /// The total is computed before any request, so OnVehicleCreated can tell when the last
            /// car has arrived. If every per-type count floors to 0, no callback fires and the
            /// service never becomes ready.
            /// </summary>
            private void CreateTrafficVehicles()
            {
                _carsContainer = new GameObject("TrafficCarsContainer");
                _totalcars = CalculateTotalCars();
                for (int i = 0; i < _trafficSetting.VehiclesIds.Count; i++)
                {
                    // An id missing from the map yields 0, so that vehicle type is skipped.
                    _maxVehiclePerType.TryGetValue(_trafficSetting.VehiclesIds[i].Id, out int value);

                    for (int j = 0; j < value; j++)
                    {
                        _trafficVehicleFactoryService.Create(_trafficSetting.VehiclesIds[i].Id,
                            OnVehicleCreated);
                    }
                }
            }

            /// <summary>
            /// Rebuilds the per-type map from the spawner's current Amount. Dictionary.Add throws
            /// if VehiclesIds lists the same id twice.
            /// </summary>
            private int CalculateTotalCars()
            {
                _maxVehiclePerType = new Dictionary<TrafficVehicleInfo.Id, int>();
                int value = 0;
                for (int i = 0; i < _trafficSetting.VehiclesIds.Count; i++)
                {
                    // Proportion is a percentage floored per type. With Amount 30 and proportion
                    // 25, the count is floor(7.5) = 7, so the total can come out below Amount even
                    // when proportions sum to 100.
                    int vAmount =
                        Mathf.FloorToInt(_trafficSpawner.Amount * _trafficSetting.VehiclesIds[i].Proportion / 100f);
                    _maxVehiclePerType.Add(_trafficSetting.VehiclesIds[i].Id, vAmount);
                    value += vAmount;
                }

                return value;
            }

            /// <summary>
            /// Pooled cars stay inactive under the cars container until the spawner uses them. The
            /// spawner is set up exactly once, when the pool size first equals the requested total.
            /// </summary>
            private void OnVehicleCreated(GameObject vehicle)
            {
                vehicle.SetActive(false);
                vehicle.transform.parent = _carsContainer.transform;
                _trafficVehicles.Add(vehicle);
                TrafficParticleEmmiter trafficParticleEmmiter =
                    vehicle.GetComponentInChildren<TrafficParticleEmmiter>();
                if (trafficParticleEmmiter != null)
                    trafficParticleEmmiter.Initialize();
                if (_totalcars == _trafficVehicles.Count)
                {
                    InitSpawner();
                }
            }

            private void InitSpawner()
            {
                // Disables the spawner's own start-up so it works only with the pool handed over
                // here.
                _trafficSpawner.initializeOnStart = false;
                _trafficSpawner.InitializeMe(_trafficVehicles);
                // Readiness needs systemsToInitialize (1) completion; InitSpawner counts it.
                systemsInitialized++;
                CheckServiceInitialized();
            }

            /// <summary>
            /// Raises OnServiceReady with this service once the counter reaches the required
            /// number.
            /// </summary>
            private void CheckServiceInitialized()
            {
                if (systemsInitialized == systemsToInitialize)
                {
                    IsServiceReady = true;
                    if (OnServiceReady != null)
                        OnServiceReady(this);
                }
            }

            /// <summary>
            /// Builds the helpers the spawner and lane tracking need on the user vehicle: a
            /// collider utility for the main vehicle and one per trailer, the player finder, and
            /// the reserve points on the finder's object. The spawner and finder are moved to the
            /// world origin before AddChild attaches them to the main vehicle.
            /// </summary>
            private void SetVehicleComponents()
            {
                EncapsulateColliderUtility ecu = _encapsuleColliderFactory.Create();
                _playerFinder = _playerFinderFactory.Create();
                _playerReservePoints = _playerFinder.gameObject.AddComponent<SMKPlayerReservePoints>();
                ecu.gameObject.transform.position = Vector3.zero;
                ecu.gameObject.transform.rotation = Quaternion.identity;
                _vehicleService.MainVehicle.AddChild(ecu.transform);
                VPVehicleController mainvpc = _vehicleService.MainVehicle.GetComponentInVehicle<VPVehicleController>();

                // The vehicle is briefly set to identity rotation so its bounds are measured
                // unrotated. The original rotation is then restored and copied to the collider
                // object, so the box lines up with the vehicle.
                Quaternion originalRotation = mainvpc.transform.rotation;
                mainvpc.transform.rotation = Quaternion.identity;

                ecu.AddChildBoundsCollider(mainvpc.gameObject, true);
                mainvpc.transform.rotation = originalRotation;
                ecu.gameObject.transform.rotation = mainvpc.transform.rotation;

                for (int i = 0; i < _vehicleService.Trailers.Length; i++)
                {
                    // Each trailer gets its own collider utility, built with the same unrotate,
                    // measure and restore steps as the main vehicle.
                    EncapsulateColliderUtility trailer_ecu = _encapsuleColliderFactory.Create();
                    trailer_ecu.gameObject.transform.position = Vector3.zero;
                    trailer_ecu.gameObject.transform.rotation = Quaternion.identity;
                    _vehicleService.Trailers[i].AddChild(trailer_ecu.transform);
                    VPVehicleController trailervpc =
                        _vehicleService.Trailers[i].GetComponentInVehicle<VPVehicleController>();

                    Quaternion original_trailerRotation = trailervpc.transform.rotation;
                    trailervpc.transform.rotation = Quaternion.identity;

                    trailer_ecu.AddChildBoundsCollider(trailervpc.gameObject, true);
                    trailervpc.transform.rotation = original_trailerRotation;
                    trailer_ecu.gameObject.transform.rotation = trailervpc.transform.rotation;
                }

                _trafficSpawner.transform.position = Vector3.zero;
                _vehicleService.MainVehicle.AddChild(_trafficSpawner.transform);

                _playerFinder.transform.position = Vector3.zero;
                _vehicleService.MainVehicle.AddChild(_playerFinder.transform);

                // These subscriptions are the ones OnDestroy removes.
                _playerFinder.LaneChanged += OnPointChanged;
                // _playerReservePoints was added to the player finder above, since these
                // subscriptions dereference it.
                _playerReservePoints.StopConnectorFound += OnStopConnectorFound;
                _playerReservePoints.TrafficLightFound += OnTrafficLightFound;
            }

            /// <summary>
            /// Passes yield-connector data through as OnUserYieldSpot.
            /// </summary>
            private void OnYieldConnectorFound(object sender, YieldConnectorEventArgs yieldConnectorEventArgs)
            {
                if (OnUserYieldSpot != null)
                    OnUserYieldSpot(yieldConnectorEventArgs.LaneInfo, yieldConnectorEventArgs.ConnectorIndex);
            }

            /// <summary>
            /// Raises OnUserTrafficLightEnter with the light and the node index from the reserve
            /// points.
            /// </summary>
            private void OnTrafficLightFound(object sender, TrafficLightEventArgs trafficLightEventArgs)
            {
                if (OnUserTrafficLightEnter != null)
                    OnUserTrafficLightEnter(trafficLightEventArgs.TrafficLight, trafficLightEventArgs.node);
            }

            /// <summary>
            /// A stop connector found ahead is raised as StopWatched with its point.
            /// </summary>
            private void OnStopConnectorFound(object sender, StopConnectorEventArgs stopConnectorEventArgs)
            {
                if (StopWatched != null)
                {
                    StopWatched(stopConnectorEventArgs.Point);
                }
            }

            /// <summary>
            /// A connector index of -1 means the player is on the lane's own points; otherwise the
            /// point belongs to that connector. A point reserved by an id other than the player's
            /// own (0 means unreserved) raises the reserved-step and stop-next-node events. On a
            /// connector, the traffic-light and forced-stop flags raise their own events. One point
            /// can therefore raise OnUserStopNextNodeEnter twice.
            /// </summary>
            private void OnPointChanged(object sender, LaneChangedEventArgs laneChangedEventArgs)
            {
                TSPoints newPoint =
                    laneChangedEventArgs.Connector != -1
                        ? _trafficNetworkManager.lanes[laneChangedEventArgs.Lane]
                            .connectors[laneChangedEventArgs.Connector].points[laneChangedEventArgs.Point]
                        : _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].points[laneChangedEventArgs.Point];
            

                if (newPoint.reservationID != 0 && newPoint.reservationID != _playerReservePoints.Id)
                {

                    if (OnReservedNodeStep != null)
                        OnReservedNodeStep(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane],
                            laneChangedEventArgs.Point);
                    if (OnUserStopNextNodeEnter != null)
                        OnUserStopNextNodeEnter(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane],
                            laneChangedEventArgs.Point);
                }

                if (laneChangedEventArgs.Connector != -1)
                {
                    if (_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector]
                            .connectorReservedByTrafficLight)
                    {
                        if (OnUSerTrafficLightNextNodeEnter != null)
                            OnUSerTrafficLightNextNodeEnter(
                                _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].trafficLight,
                                laneChangedEventArgs.Point);
                    }

                    if (_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector]
                        .forcedStop)
                    {
                        if (OnUserStopNextNodeEnter != null)
                            OnUserStopNextNodeEnter(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane],
                                laneChangedEventArgs.Point);
                    }
                }
            }

            /// <summary>
            /// Walks forward from the player's point, adding segment lengths until they reach
            /// distance, so the result can overshoot: with 10-unit spacing and distance 25 it stops
            /// three points on, at 30. At a lane's last point it continues at point 0 of the first
            /// Straight connector's next lane; the connector's own length is not counted. It
            /// returns null when there is no straight connector.
            /// </summary>
            private Vector3? GetPositionInFrontOfCar(float distance)
            {
                int lane = _playerFinder.laneFound;
                int node = _playerFinder.pointFound;
                float distanceTraveled = 0;
                while (distanceTraveled < distance)
                {
                    if (lane < _trafficNetworkManager.lanes.Length &&
                        node < _trafficNetworkManager.lanes[lane].points.Length - 1)
                    {
                        Vector3 step = _trafficNetworkManager.lanes[lane].points[node + 1].point -
                                       _trafficNetworkManager.lanes[lane].points[node].point;
                        distanceTraveled += step.magnitude;
                        node++;
                        continue;
                    }

                    if (node == _trafficNetworkManager.lanes[lane].points.Length - 1)
                    {
                        for (int kk = 0; kk < _trafficNetworkManager.lanes[lane].connectors.Length; kk++)
                        {
                            if (_trafficNetworkManager.lanes[lane].connectors[kk].direction ==
                                TSLaneConnector.Direction.Straight)
                            {
                                lane = _trafficNetworkManager.lanes[lane].connectors[kk].nextLane;
                                node = 0;
                                break;
                            }
                        }

                        // Node is still at the lane end only when no straight connector was found.
                        if (node != 0)
                            return null;
                    }
                }

                return _trafficNetworkManager.lanes[lane].points[node].point;
            }

            /// <summary>
            /// Walks backward within the current lane only and never past point 1. From point 6
            /// with 10-unit spacing, distance 25 ends at point 3. From point 3 it reaches point 1
            /// at 20 and returns null.
            /// </summary>
            private Vector3? GetPositionBehindCar(float distance)
            {
                int lane = _playerFinder.laneFound;
                int node = _playerFinder.pointFound;
                float distanceTraveled = 0;
                while (distanceTraveled < distance)
                {
                    if (lane < _trafficNetworkManager.lanes.Length && node > 1)
                    {
                        Vector3 step = _trafficNetworkManager.lanes[lane].points[node].point -
                                       _trafficNetworkManager.lanes[lane].points[node - 1].point;
                        distanceTraveled += step.magnitude;
                        node--;
                        continue;
                    }

                    return null;
                }

                return _trafficNetworkManager.lanes[lane].points[node].point;
            }

            /// <summary>
            /// Same forward walk as GetPositionInFrontOfCar. It also returns a rotation taken from
            /// the last segment walked. Both outputs stay null when no straight connector continues
            /// the road.
            /// </summary>
            private void GetPositionAndRotationInFrontOf(float distance, out Vector3? position,
                out Quaternion? rotation)
            {
                int lane = _playerFinder.laneFound;
                int node = _playerFinder.pointFound;
                position = null;
                rotation = null;
                Vector3 step = Vector3.zero;
                float distanceTraveled = 0;
                while (distanceTraveled < distance)
                {
                    if (lane < _trafficNetworkManager.lanes.Length &&
                        node < _trafficNetworkManager.lanes[lane].points.Length - 1)
                    {
                        step = _trafficNetworkManager.lanes[lane].points[node + 1].point -
                               _trafficNetworkManager.lanes[lane].points[node].point;
                        distanceTraveled += step.magnitude;
                        node++;
                        continue;
                    }

                    if (node == _trafficNetworkManager.lanes[lane].points.Length - 1)
                    {
                        for (int kk = 0; kk < _trafficNetworkManager.lanes[lane].connectors.Length; kk++)
                        {
                            if (_trafficNetworkManager.lanes[lane].connectors[kk].direction ==
                                TSLaneConnector.Direction.Straight)
                            {
                                lane = _trafficNetworkManager.lanes[lane].connectors[kk].nextLane;
                                node = 0;
                                break;
                            }
                        }

                        if (node != 0)
                            return;
                    }
                }

                position = _trafficNetworkManager.lanes[lane].points[node].point;
                // The rotation faces along the lane's travel direction, from one point to the
                // next.
                rotation = Quaternion.LookRotation(step.normalized);
            }

            /// <summary>
            /// Backward walk as in GetPositionBehindCar. Step is taken as the current point minus
            /// the previous one, so the rotation faces the lane's forward direction even though the
            /// walk runs backward.
            /// </summary>
            private void GetPositionAndRotationBehind(float distance, out Vector3? position, out Quaternion? rotation)
            {
                int lane = _playerFinder.laneFound;
                int node = _playerFinder.pointFound;
                float distanceTraveled = 0;
                Vector3 step = Vector3.zero;
                position = null;
                rotation = null;
                while (distanceTraveled < distance)
                {
                    if (lane < _trafficNetworkManager.lanes.Length && node > 1)
                    {
                        step = _trafficNetworkManager.lanes[lane].points[node].point -
                               _trafficNetworkManager.lanes[lane].points[node - 1].point;
                        distanceTraveled += step.magnitude;
                        node--;
                        continue;
                    }


                    return;
                }

                position = _trafficNetworkManager.lanes[lane].points[node].point;
                rotation = Quaternion.LookRotation(step.normalized);
            }
            /// <summary>
            /// Same backward walk, also returning the lane and the index one past the reached
            /// point, which is the next point forward from the pose. SpawnVehicleByDistance passes
            /// both to AddCarAtPositionWithRotation through the pending fields.
            /// </summary>
            private void GetPositionAndRotationBehind(float distance, out Vector3? position, out Quaternion? rotation, out int? pointindex ,out int? laneindex)
            {
                int lane = _playerFinder.laneFound;

                int node = _playerFinder.pointFound;
                float distanceTraveled = 0;
                Vector3 step = Vector3.zero;
                position = null;
                rotation = null;
                pointindex = null;
                laneindex = null;
                while (distanceTraveled < distance)
                {
                    if (lane < _trafficNetworkManager.lanes.Length && node > 1)
                    {
                        step = _trafficNetworkManager.lanes[lane].points[node].point -
                               _trafficNetworkManager.lanes[lane].points[node - 1].point;
                    

                    distanceTraveled += step.magnitude;
                        
                        node--;
                        continue;
                    }


                    return;
                }

                position = _trafficNetworkManager.lanes[lane].points[node].point;
                rotation = Quaternion.LookRotation(step.normalized);
                laneindex = lane;

                pointindex = node+1;


            }

            /// <summary>
            /// After the forward walk, Vector3.Cross(up, step) gives the horizontal direction to
            /// the right of travel. For a step along +z it is +x, so the entity stands 5 units to
            /// the right of the lane point and faces back toward the lane, across the road.
            /// </summary>
            private void GetPositionAndRotationCrossEntity(float distance, out Vector3? position,
                out Quaternion? rotation)
            {
                int lane = _playerFinder.laneFound;
                int node = _playerFinder.pointFound;

                position = null;
                rotation = null;
                Vector3 step = Vector3.zero;
                float distanceTraveled = 0;
                while (distanceTraveled < distance)
                {
                    if (lane < _trafficNetworkManager.lanes.Length &&
                        node < _trafficNetworkManager.lanes[lane].points.Length - 1)
                    {
                        step = _trafficNetworkManager.lanes[lane].points[node + 1].point -
                               _trafficNetworkManager.lanes[lane].points[node].point;
                        distanceTraveled += step.magnitude;
                        node++;
                        continue;
                    }

                    if (node == _trafficNetworkManager.lanes[lane].points.Length - 1)
                    {
                        for (int kk = 0; kk < _trafficNetworkManager.lanes[lane].connectors.Length; kk++)
                        {
                            if (_trafficNetworkManager.lanes[lane].connectors[kk].direction ==
                                TSLaneConnector.Direction.Straight)
                            {
                                lane = _trafficNetworkManager.lanes[lane].connectors[kk].nextLane;
                                node = 0;
                                break;
                            }
                        }

                        if (node != 0)
                            return;
                    }
                }

                Vector3 movementDirection = (Vector3.Cross(Vector3.up, step)).normalized;
                position = _trafficNetworkManager.lanes[lane].points[node].point + movementDirection * 5;
                rotation = Quaternion.LookRotation(movementDirection * -1);
            }

            /// <summary>
            /// Sets a fixed amount of 30 on the spawner regardless of configuration;
            /// InitializeInScene calls it after the pool request.
            /// </summary>
            private void SetTrafficIntensity()
        {
            _trafficSpawner.Amount = 30;


        }

            /// <inheritdoc />
            public float GetUserLaneSpeed()
            {
                // Returns the current lane's maxSpeed. It returns positive infinity when the
                // network is missing, the lane index is negative, or the lane carries the
                // Pedestrians flag. The flag test masks vehicleType with Pedestrians, and a result
                // of zero means the flag is absent.
                float result;
            int lane = _playerFinder.laneFound;
                if (_trafficNetworkManager == null || _trafficNetworkManager.lanes == null)
                {
                    return float.PositiveInfinity;
                }

                if (lane < 0 || lane > _trafficNetworkManager.lanes.Length)
                {
                    result = float.PositiveInfinity;
                }
                else if (_trafficNetworkManager.lanes != null &&
                         ((_trafficNetworkManager.lanes[lane].vehicleType & TSLaneInfo.VehicleType.Pedestrians) <= 0))
                {
                    result = _trafficNetworkManager.lanes[lane].maxSpeed;
                }
                else
                {
                    result = float.PositiveInfinity;
                }

                return result;
            }

            public bool GetOppDirLane()
            {
                // pastLane is reset to -1 just before the comparison, so the lane check runs on
                // every call where laneFound is 0 or more. When laneFound is -1 the check is
                // skipped and the previous res is returned.
                lane = _playerFinder.laneFound;
                pastLane = -1;
      
                if (pastLane != lane)
                {
                    pastLane = lane;

                // Answers true, as if the lane were opposite-direction, when there is no network.
                // The same holds for a negative lane index or a pedestrian lane. Otherwise it
                // returns the lane's oppositeDirectionInfraction flag.
                if (_trafficNetworkManager == null || _trafficNetworkManager.lanes == null)
                {
                    return true;
                }

                if (lane < 0 || lane > _trafficNetworkManager.lanes.Length)
                {
                    res = true;
                }
                else if (_trafficNetworkManager.lanes != null &&
                         ((_trafficNetworkManager.lanes[lane].vehicleType & TSLaneInfo.VehicleType.Pedestrians) <= 0))
                {
                    res = _trafficNetworkManager.lanes[lane].oppositeDirectionInfraction;
                }
                else
                {
                    res = true;
                }

                return res;
            }

                return res;

        }
        #region NetworkCalls

        /// <summary>
        /// Network-created objects arrive named as clones, so the clone suffix is stripped to get
        /// the prefab name key. An object with no pending pose is destroyed through the creation
        /// service. The entry stays in the map after use.
        /// </summary>
        private void OnNetSpawn(GameObject gameObject)
        {
            if (!_netSpawningObjects.ContainsKey(StringUtils.RemoveCloneSuffix(gameObject.name)))
            {
                _gameObjectCreationService.Destroy(gameObject);
                return;
            }
            TargetTransform targetTransform = _netSpawningObjects[StringUtils.RemoveCloneSuffix(gameObject.name)];
            gameObject.transform.position = targetTransform.position;
            gameObject.transform.rotation = targetTransform.rotation;
            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
        }

            /// <summary>
            /// The vehicle is kept inactive while the spawner places it, using the pending pose,
            /// lane and point. The casts need SpawnVehicleByDistance to have filled those fields.
            /// The vehicle is then activated with its emergency lights, particles and child audio
            /// sources turned on.
            /// </summary>
            private void OnEmergencySpawn(GameObject gameObject)
        {
            gameObject.SetActive(false);
            _trafficSpawner.AddCarAtPositionWithRotation(gameObject.GetComponent<JALTALORTrafficAI>(), (Vector3)_targetposition,(Quaternion)_targetrotation,(int)_laneindex,(int)_pointindex);
            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
            gameObject.SetActive(true);
            gameObject.GetComponent<EmergencyCarLightsController>().enabled = true;
            gameObject.GetComponent<TrafficParticleEmmiter>().Initialize();

                foreach (AudioSource source in gameObject.GetComponentsInChildren<AudioSource>())
                {
                    source.enabled = true;
                }
        }

            /// <summary>
            /// Same placement as OnEmergencySpawn without the emergency extras.
            /// </summary>
            private void OnVehicleSpawn(GameObject gameObject)
        {
            gameObject.SetActive(false);
            _trafficSpawner.AddCarAtPositionWithRotation(gameObject.GetComponent<JALTALORTrafficAI>(), (Vector3)_targetposition,(Quaternion)_targetrotation,(int)_laneindex,(int)_pointindex);
            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
            gameObject.SetActive(true);
        }


        #endregion

        /// <inheritdoc />
            public void FinalizeInScene()
            {
            }



        /// <summary>
        /// Always returns null, whatever lanes are given.
        /// </summary>
        public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane)
        {
            return null;
        }

        #region Lane query and requests the debug service lacks

        /// <summary>
        /// The lane the user vehicle is on, as the player finder last found it; null off the network.
        /// </summary>
        public LaneInfo CurrentLaneInfo()
        {
            // Without a player finder the lane is -1, which the range check below turns into null.
            int lane = _playerFinder != null ? _playerFinder.laneFound : -1;
            if (_trafficNetworkManager == null || _trafficNetworkManager.lanes == null || lane < 0 || lane >= _trafficNetworkManager.lanes.Length)
                return null;
            return _trafficNetworkManager.lanes[lane];
        }

        /// <summary>
        /// Like the other requests by difficulty here, the entity is placed at the fixed 100 ahead.
        /// </summary>
        public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy)
        {
            SpawnCrossingEntityByDistance(cType, 100);
        }

        // The requests below are not supported in the debug scene and throw, as in FakeTrafficService.
        public void SpawnBarricadeByDifficulty(TDifficulty diff) { throw new NotImplementedException(); }
        public void SpawnAmbushByDifficulty(TDifficulty diff) { throw new NotImplementedException(); }
        public bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5f) { throw new NotImplementedException(); }
        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex) { throw new NotImplementedException(); }
        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity) { throw new NotImplementedException(); }
        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, Vector3 pos, Quaternion rot, int laneIndex, int pointIndex, out TSTrafficAI entity) { throw new NotImplementedException(); }
        public void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex) { throw new NotImplementedException(); }
        public IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, int laneindex, CoroutineResult<TSTrafficAI> output) { throw new NotImplementedException(); }
        public IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, Vector3 pos, Quaternion rot, int laneindex, int pointIndex, CoroutineResult<TSTrafficAI> output) { throw new NotImplementedException(); }
        public void ReleaseTrafficEntity(TSTrafficAI entity) { throw new NotImplementedException(); }
        public void SpawnTrainInLevelCrossing() { throw new NotImplementedException(); }
        public void SpawnVehicleForOvertaking(float obstacleDistance) { throw new NotImplementedException(); }
        public void SpawnSlowVehicle(float obstacleDistance) { throw new NotImplementedException(); }
        public void SpawnArmyExplosionEventByDifficulty(TArmyExplosionEvents cEvent = TArmyExplosionEvents.suspiciousVehicle, TDifficulty diff = TDifficulty.Easy) { throw new NotImplementedException(); }
        public void CreateTrafficJam() { throw new NotImplementedException(); }
        /// <summary>
        /// Explicit IRebootable implementation, so it is reachable only through that interface.
        /// </summary>
        System.Collections.IEnumerator IRebootable.Reboot() { throw new NotImplementedException(); }

        #endregion
        }
    }
