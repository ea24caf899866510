/*
 * Builds and runs a traffic pool from a list of vehicle instances that the caller supplies, rather
 * than instantiating cars itself. It places each vehicle on a random lane point when there is
 * room, and parks the rest at the unused position as far cars. It also tracks emergency vehicles
 * and one overtaking vehicle, and parks any of them that drifts too far from the player. The
 * caller should run SetSettings, then InitializeMe with the vehicle list. Update does nothing
 * until InitializeMe completes, and OnDestroy clears the shared lane data and the ready flag
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using UnityEngine;
using Zenject;

/// <summary>
/// Extends the base spawner with Zenject instantiation, an injected vehicle list and far-vehicle
/// parking for emergency and overtaking vehicles.
/// </summary>
public class JALTALORTrafficSpawner : TSTrafficSpawner
{
    #region Members

    // Zenject: use it for instantiate annotated prefab game objects
    private DiContainer _container;

    /// <summary>
    /// Emergency vehicles that are currently in the scene; Update checks each one against the
    /// player distance. RemoveFirstEmergencyVehicle reads index 0, so it needs at least one entry.
    /// </summary>
    private List<GameObject> _spawnedEmergencyVehicles = new List<GameObject>();
    /// <summary>
    /// Parent that parked emergency vehicles are moved under; set from outside through
    /// EmergencyVehicleParent.
    /// </summary>
    private Transform _emergencyVehiclesParent;
    /// <summary>
    /// Vehicles handed to InitializeMe; AddCarsStart builds one traffic slot per entry, so its
    /// Count fixes the length of trafficCars and the three related arrays.
    /// </summary>
    private List<GameObject> _vehiclestoSpawn;

    /// <summary>
    /// Gate for Update: true only from the end of InitializeMe until OnDestroy.
    /// </summary>
    private bool _isReadyTrafficService = false;

    /// <summary>
    /// Only one overtaking vehicle is tracked at a time; each AddOvertakingVehicleToSpawned call
    /// replaces it.
    /// </summary>
    private GameObject _overtakingVehicle;
    /// <summary>
    /// Pool object that the overtaking vehicle is reparented under when it is parked.
    /// </summary>
    private GameObject _entitiesPool;

    #endregion Members

    #region Properties

    /// <summary>
    /// When this is set and initializeOnStart is false, InstantiateVehicle creates prefabs through
    /// this container so their injected members are resolved.
    /// </summary>
    public DiContainer Container
    {
        get
        {
            return _container;
        }

        set
        {
            _container = value;
        }
    }

    public Transform EmergencyVehicleParent
    {
        get
        {
            return _emergencyVehiclesParent;
        }

        set
        {
            _emergencyVehiclesParent = value;
        }
    }

    #endregion Properties

    #region Unity Methods

    /// <summary>
    /// initializeOnStart is cleared before the base OnEnable, so InstantiateVehicle and
    /// AddCarsStart here take the injected-list path instead of the base one.
    /// </summary>
    protected override void OnEnable()
    {
        initializeOnStart = false;
        close = false;
        base.OnEnable();
    }

    /// <summary>
    /// After the base teardown, drops references to the car arrays and to the manager's presets,
    /// lanes, points and connector points. It then clears the ready flag so Update stops.
    /// manager.lanes is left null on the shared manager, so anything reading it afterwards finds
    /// null.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        trafficCars = null;
        trafficCarsTransform = null;
        trafficCarsFarIndexes = null;
        trafficCarsPositions = null;
        trafficVolumes = null;

        manager.vehicleTypePresets.Clear();
        manager.vehicleTypePresets = null;

        // Inner entries go first: each point's connector-point slots, then that array, then the
        // lane's points and middle points, then the lane slot itself.
        for (int i = 0; i < manager.lanes.Length; i++)
        {
            manager.lanes[i].connectors = null;
            for (int j = 0; j < manager.lanes[i].points.Length; j++)
            {
                for (int k = 0; k < manager.lanes[i].points[j].otherConnectorsPoints.Length; k++)
                {
                    manager.lanes[i].points[j].otherConnectorsPoints[k] = null;
                }
                manager.lanes[i].points[j].otherConnectorsPoints = null;
            }
            manager.lanes[i].points = null;
            manager.lanes[i].middlePoints.Clear();
            manager.lanes[i].middlePoints = null;
            manager.lanes[i] = null;
        }
        manager.lanes = null;

        _isReadyTrafficService = false;
    }

    #endregion Unity Methods

    #region Class Methods

    /// <summary>
    /// The list is stored before base.InitializeMe so that it is already in place for AddCarsStart,
    /// which sizes every traffic array from it. DestroyImmediate removes trafficCarsParent in this
    /// same call rather than at the end of the frame.
    /// </summary>
    public void InitializeMe(List<GameObject> vehiclestoSpawn)
    {
        _vehiclestoSpawn = vehiclestoSpawn;
        base.InitializeMe();

        DestroyImmediate(trafficCarsParent.gameObject);

        _isReadyTrafficService = true;
    }

    /// <summary>
    /// Copies the values one to one; only the park position for unused cars comes from the scenery
    /// setting. Run this before AddCarsStart, which reads amount, maxDistance, offset,
    /// respawnAltitude and initialNotSpawningRadius.
    /// </summary>
    public void SetSettings(TrafficSetting trafficSetting, TellaDor.Services.SceneryService.BasicScenerySetting basicScenerySetting)
    {
        totalAmountOfCars = trafficSetting.totalAmountOfCars;
        amount = trafficSetting.amount;
        maxDistance = trafficSetting.maxDistance;
        offset = trafficSetting.offset;
        closerRange = trafficSetting.closerRange;
        refreshTime = trafficSetting.refreshTime;
        unusedCarsPosition = basicScenerySetting.unusedAssetsPosition;
        respawnIfUpSideDown = trafficSetting.respawnIfUpSideDown;
        respawnUpSideDownTime = trafficSetting.respawnUpSideDownTime;
        respawnAltitude = trafficSetting.respawnAltitude;
        disableMultiThreading = trafficSetting.disableMultiThreading;
        globalPointOffset = trafficSetting.globalPointOffset;
        carsCheckedPerFrame = trafficSetting.carsCheckedPerFrame;
        initialNotSpawningRadius = trafficSetting.initialNotSpawningRadius;
    }

    /// <summary>
    /// Only positions the car and runs its component initializers; it neither registers the car in
    /// trafficCars nor assigns it a lane.
    /// </summary>
    public void AddCarAtPositionWithRotation(JALTALORTrafficAI car, Vector3 position, Quaternion rotation)
    {
        car.transform.position = position;
        car.transform.rotation = rotation;
        var carGo = car.gameObject;
        InitializeVehicle(ref carGo);
    }

    /// <summary>
    /// Starts a car driving from a given lane point. The object is active only around
    /// InitializeVehicle and is left inactive afterwards; Enable(true) at the end is what switches
    /// the AI on. laneindex and pointindex must be valid indexes into manager.lanes and that lane's
    /// points.
    /// </summary>
    public void AddCarAtPositionWithRotation(JALTALORTrafficAI car, Vector3 position, Quaternion rotation, int laneindex, int pointindex)
    {
        car.transform.position = position;
        car.transform.rotation = rotation;
        var carGO = car.gameObject;
        TSTrafficAI carTSAI = car;
        var carJALTALORNav = carGO.GetComponent<JALTALORTrafficNavigator>();
        carGO.SetActive(true);
        InitializeVehicle(ref carGO);
        carGO.SetActive(false);
        carJALTALORNav.lanes = manager.lanes;
        carJALTALORNav.currentWaypoint = pointindex;
        carJALTALORNav.currentLane = laneindex;
        carJALTALORNav.currentWaypointOnCar = pointindex;
        carJALTALORNav.previousWaypointSteer = pointindex;
        carJALTALORNav.waypoints = manager.lanes[laneindex].points;

        carJALTALORNav.wasTravelingOnConnector = false;
        carJALTALORNav.travelingOnConector = false;
        carJALTALORNav.lastLane = carJALTALORNav.currentLane;
        carJALTALORNav.lastWaypoints = carJALTALORNav.waypoints;
        carJALTALORNav.lastLaneIndex = laneindex;

        carJALTALORNav.RelativeWaypointPosition = Vector3.zero;
        carJALTALORNav.RelativeWaypointPositionOnCar = Vector3.zero;
        carJALTALORNav.relativeWPosMagnitude = 0;
        carJALTALORNav.selectedConnector = 0;
        carJALTALORNav.lastSelectedConnector = null;
        carJALTALORNav.starting = true;
        // The speed cap is the lower of the lane limit and the car limit; a lane of 50 and a car
        // of 80 give 50.
        carJALTALORNav.currentMaxSpeed = Mathf.Min(manager.lanes[laneindex].localizedMaxSpeed, carTSAI.MaxCarSpeed);

        carJALTALORNav.AddNextTrackToPath();
        // Adds the car's share of the lane as a rounded percentage; a car 9 long on a lane 300
        // long adds round(3) = 3.
        carJALTALORNav.lanes[carJALTALORNav.currentLane].totalOcupation += Mathf.Round((carJALTALORNav.CarOcupationLenght / carJALTALORNav.lanes[carJALTALORNav.currentLane].totalDistance) * 100);
        carJALTALORNav.AddOcupiedLane(carJALTALORNav.currentLane);
        carJALTALORNav.GetLaneMaxSpeed();

        carTSAI.previousWaypointCurve = pointindex;
        // TSAI BASIC SETTINGS INITIALIZATION
        carTSAI.nextPathIndex = 0;
        carTSAI.segDistance = 0;
        // currenPoint is read from lastWaypoints, which was set above to this lane's points, at
        // pointindex.
        carTSAI.currenPoint = carJALTALORNav.lastWaypoints[carTSAI.previousWaypointCurve];
        carTSAI.currentConnector = null;
        carTSAI.lane = 0;
        carTSAI.brakeSpeeds.Clear();
        carTSAI.Enable(true);
    }

    /// <summary>
    /// The container is used only when one is set and initializeOnStart is false; otherwise the
    /// base creates the object.
    /// </summary>
    public override GameObject InstantiateVehicle(GameObject gameObject)
    {
        if (_container != null && !initializeOnStart)
        {
            return _container.InstantiatePrefab(gameObject);
        }
        else
        {
            return base.InstantiateVehicle(gameObject);
        }
    }

    /// <summary>
    /// Initializes whichever components the car has, in this order: simple car, navigator, AI, then
    /// every car wheel and every pedestrian wheel found in its children. A missing main component
    /// is skipped, and a car without wheels runs no wheel loop.
    /// </summary>
    protected override void InitializeVehicle(ref GameObject car)
    {
        var carTSAI = car.GetComponent<JALTALORTrafficAI>();
        var carJALTALORNav = car.GetComponent<JALTALORTrafficNavigator>();
        var simpleCar = car.GetComponent<JALTALORTrafficSimpleCar>();
        var carWheels = car.GetComponentsInChildren<JALTALORTrafficSimpleCar_Wheel>();
        var pedestrianWheels = car.GetComponentsInChildren<JALTALORTrafficPedestrian_Wheel>();

        if (ObjectUtil.IsNotNull(simpleCar))
        {
            simpleCar.Initialize();
        }

        if (ObjectUtil.IsNotNull(carJALTALORNav))
        {
            carJALTALORNav.Initialize();
        }

        if (ObjectUtil.IsNotNull(carTSAI))
        {
            // TSAI BASIC SETTINGS INITIALIZATION
            carTSAI.Initialize();
        }

        for (int i = 0; i < carWheels.Length; i++)
        {
            carWheels[i].Initialize();
        }

        for (int i = 0; i < pedestrianWheels.Length; i++)
        {
            pedestrianWheels[i].Initialize();
        }
    }

    public void RemoveCar(TSTrafficAI vehicle)
    {
        // Finds the slot by reference in trafficCars and removes it by that index.
        var index = Array.IndexOf(trafficCars, vehicle);
        RemoveCar(index);
    }

    /// <summary>
    /// After the base removal, clears the car's players list and its stop and forced-respawn flags.
    /// It then moves the car to the unused position and fires OnFarRange if a listener is attached.
    /// </summary>
    protected override void RemoveCar(int carIndex)
    {
        base.RemoveCar(carIndex);

        trafficCars[carIndex].players.Clear();
        trafficCars[carIndex].fullStop = false;
        trafficCars[carIndex].ForcedRespawn = false;
        trafficCarsTransform[carIndex].position = unusedCarsPosition;

        if (trafficCars[carIndex].OnFarRange != null)
        {
            trafficCars[carIndex].OnFarRange.Invoke();
        }
    }

    protected override void Update()
    {
        // The base traffic update and both far-vehicle checks run only once InitializeMe has
        // finished.
        if (_isReadyTrafficService)
        {
            base.Update();

            CheckEmergencyVehiclesPosition();
            CheckOvertakingVehiclesPosition();
        }
    }

    #endregion Class Methods

    #region Class Methods

    /// <summary>
    /// Parks the overtaking vehicle once it is active and farther than 1.2 times the squared far
    /// limit. With maxDistance 100 and offset 10, maxDistanceSQRMax is 12100, so the threshold is
    /// 14520 squared, about 120.5 units.
    /// </summary>
    private void CheckOvertakingVehiclesPosition()
    {
        if (!ObjectUtil.IsNull(_overtakingVehicle) && _overtakingVehicle.activeInHierarchy)
        {
            var distanceToPlayer = (_overtakingVehicle.transform.position - myPosition).sqrMagnitude;
            if (distanceToPlayer > maxDistanceSQRMax * 1.2f)
            {
                RemoveOvertakingVehicle(_overtakingVehicle);
            }
        }
    }

    private void CheckEmergencyVehiclesPosition()
    {
        // Iterates over a ToList copy so entries can be removed from _spawnedEmergencyVehicles
        // inside the loop. It uses the same 1.2 times squared-limit threshold as the overtaking
        // check.
        foreach (var securityVehicle in _spawnedEmergencyVehicles.ToList())
        {
            var distanceToPlayer = (securityVehicle.transform.position - myPosition).sqrMagnitude;
            if (distanceToPlayer > maxDistanceSQRMax * 1.2f)
            {
                RemoveEmergencyVehicle(securityVehicle);
                _spawnedEmergencyVehicles.Remove(securityVehicle);
            }
        }
    }

    /// <summary>
    /// Parks the oldest tracked emergency vehicle, stops tracking it and returns it.
    /// </summary>
    public GameObject RemoveFirstEmergencyVehicle()
    {
        GameObject vehicleRemoved = _spawnedEmergencyVehicles[0];
        RemoveEmergencyVehicle(vehicleRemoved);
        _spawnedEmergencyVehicles.RemoveAt(0);

        return vehicleRemoved;
    }

    /// <summary>
    /// Notifies the simple car, clears the AI's players and flags, disables the AI, moves the
    /// vehicle to the unused position and reparents it under the entities pool.
    /// </summary>
    public void RemoveOvertakingVehicle(GameObject vehicle)
    {
        var traficAI = vehicle.GetComponent<JALTALORTrafficAI>();
        vehicle.gameObject.GetComponent<JALTALORTrafficSimpleCar>().NoEnviromentEvent();

        traficAI.players.Clear();
        traficAI.fullStop = false;
        traficAI.ForcedRespawn = false;
        traficAI.Enable(false);
        vehicle.transform.position = unusedCarsPosition;

        _entitiesPool.transform.AddChildAndResetItsLocalPositionAndRotation(vehicle.gameObject.transform);
    }

    /// <summary>
    /// Releases every reservation the vehicle's navigator holds, clears and disables the AI, then
    /// parks the vehicle under _emergencyVehiclesParent and resets its respawn values. It does not
    /// remove the vehicle from _spawnedEmergencyVehicles; the callers in this class do that
    /// themselves.
    /// </summary>
    public void RemoveEmergencyVehicle(GameObject vehicle)
    {
        var traficAI = vehicle.GetComponent<JALTALORTrafficAI>();

        traficAI.NavigateToWaypoints.UnreserveAll(true, false);

        traficAI.players.Clear();
        traficAI.fullStop = false;
        traficAI.ForcedRespawn = false;
        traficAI.Enable(false);
        vehicle.transform.position = unusedCarsPosition;

        vehicle.transform.parent = _emergencyVehiclesParent;

        vehicle.GetComponent<TSTrafficAI>().ResetValuesForStoppedEmergencyVehiclesToRespawn();
    }

    public void RemoveAllCars()
    {
        // Calls RemoveCar for every slot index in trafficCars.
        for (int i = 0; i < trafficCars.Length; i++)
        {
            RemoveCar(i);
        }
    }

    /// <summary>
    /// With initializeOnStart false, each vehicle in _vehiclestoSpawn gets a random lane and point.
    /// It is placed and started only if it is among the first amount vehicles and outside
    /// initialNotSpawningRadius of the player. It must also be inside a traffic volume, allowed by
    /// the lane's type mask, have enough unreserved points, and find the lane under its density.
    /// Otherwise it is registered disabled at the unused position and counted as far. Initialize
    /// runs once every slot is filled.
    /// </summary>
    protected override void AddCarsStart()
    {
        if (initializeOnStart)
        {
            base.AddCarsStart();
        }
        else
        {
            // amount is how many cars run at once, and totalAmountOfCars is raised to at least
            // that.
            if (totalAmountOfCars < amount) totalAmountOfCars = amount;
            // Squared thresholds let distance checks skip square roots; with maxDistance 100 and
            // offset 10, Max is 12100 and Min is 8100.
            maxDistanceSQRMax = (maxDistance + offset) * (maxDistance + offset);
            maxDistanceSQRMin = (maxDistance - offset) * (maxDistance - offset);

            trafficVolumes = FindObjectsOfType(typeof(TSTrafficVolume)) as TSTrafficVolume[];
            if (weHaveEventTriggers)
            {
                var numberOfTriggers = eventTriggers.Length;
            }

            var carIndex = 0;
            var carOriginal = default(GameObject);
            var pointIndex = 0;
            var laneIndex = 0;
            var carBounds = default(Bounds);
            float midWayCheckLength = 0;

            // All four arrays share the list's length, so index carIndex in each refers to the
            // same vehicle.
            trafficCars = new TSTrafficAI[_vehiclestoSpawn.Count];
            trafficCarsTransform = new Transform[_vehiclestoSpawn.Count];
            trafficCarsFarIndexes = new bool[_vehiclestoSpawn.Count];
            trafficCarsPositions = new Vector3[_vehiclestoSpawn.Count];

            for (int i = 0; i < _vehiclestoSpawn.Count; i++)
            {
                carOriginal = _vehiclestoSpawn[i];

                // -- Initialise some position values
                laneIndex = UnityEngine.Random.Range(0, manager.lanes.Length - 1);

                // -- Check if car lenght its to big for the point generated
                midWayCheckLength = carBounds.size.z + 3;

                // Lane and point are rerolled while the point is too near the lane end, counted in
                // points. With 40 points and a check length of 7, indexes 33 and above are
                // rejected.
                pointIndex = UnityEngine.Random.Range(0, manager.lanes[laneIndex].points.Length - 1);

                while (pointIndex >= manager.lanes[laneIndex].points.Length - midWayCheckLength)
                {
                    laneIndex = UnityEngine.Random.Range(0, manager.lanes.Length - 1);
                    pointIndex = UnityEngine.Random.Range(0, manager.lanes[laneIndex].points.Length - 1);
                }

                var carTsai = carOriginal.GetComponent<JALTALORTrafficAI>();
                var carNav = carOriginal.GetComponent<JALTALORTrafficNavigator>();

                // The vehicle is briefly activated so its components initialize and its bounds can
                // be measured, then deactivated again.
                carOriginal.SetActive(true);
                InitializeVehicle(ref carOriginal);
                carBounds = CarSize(carOriginal);
                carOriginal.SetActive(false);

                carNav.lanes = manager.lanes;

                float distanceTCheck = 0;

                // For any point after the first, the free-length sum starts at the previous
                // point's distanceToNextPoint minus this point's; at index 0 it starts at 0.
                if (pointIndex > 0)
                    distanceTCheck = manager.lanes[laneIndex].points[pointIndex - 1].distanceToNextPoint - manager.lanes[laneIndex].points[pointIndex].distanceToNextPoint;

                //integrem les condicions que posen que no es pot spawnejar apropa del player
                bool spawnCar = !((myPosition - (manager.lanes[laneIndex].points[pointIndex].point + globalPointOffset)).magnitude < initialNotSpawningRadius);

                // - CONDITIONS TO SPAWN A TRAFFIC CAR
                // - SPAWN LIMIT
                if (i >= amount)
                {
                    spawnCar = false;
                }

                if (!CheckTrafficVolume(out currentVolume, manager.lanes[laneIndex].points[pointIndex].point + globalPointOffset))
                {
                    spawnCar = false;
                }

                // The lane's vehicleType is a bit mask, and the car's type number selects one bit;
                // type 2 needs the bit of value 4 set in the lane mask.
                if (((int)manager.lanes[laneIndex].vehicleType & (1 << (int)carTsai.myVehicleType)) <= 0)
                {
                    spawnCar = false;
                }

                var jumpNum = 0;
                // Adds up point-to-point distances until the total reaches 1.5 times the check
                // length; jumpNum ends as the number of points the car will occupy. The walk gives
                // up if it passes the lane's last point, or if the lane's occupation exceeds its
                // density times 100 (density 0.3 allows up to 30).
                while (distanceTCheck < midWayCheckLength + (midWayCheckLength / 2))
                {
                    distanceTCheck += manager.lanes[laneIndex].points[pointIndex + jumpNum].distanceToNextPoint;
                    jumpNum++;
                    if (pointIndex + jumpNum > manager.lanes[laneIndex].points.Length - 1
                        || manager.lanes[laneIndex].totalOcupation > Mathf.Round(manager.lanes[laneIndex].trafficDensity * 100))
                    {
                        spawnCar = false;
                        break;
                    }
                }

                // Any point in the span that is already reserved blocks the spawn.
                for (int j = 0; j < jumpNum; j++)
                {
                    if (spawnCar && manager.lanes[laneIndex].points[pointIndex + j].reservationID != 0)
                    {
                        spawnCar = false;
                    }
                }

                TSTrafficAI trafficAI = carTsai;

                // - SPAWN CHECK
                if (spawnCar == true)
                {
                    // -1 means no traffic volume matched the point; otherwise the car is listed in
                    // that volume's section.
                    if (currentVolume != -1)
                    {
                        trafficVolumes[currentVolume].carsOnThisSection.Add(carTsai);
                    }

                    // - RESERVE POINT OR POINTS
                    for (int j = 0; j < jumpNum; j++)
                    {
                        // Each spanned point is reserved with the navigator's instance ID and this
                        // AI, and the reservation is queued on the navigator with connector -1 for
                        // a plain lane point.
                        manager.lanes[laneIndex].points[pointIndex + j].reservationID = carNav.GetInstanceID();
                        manager.lanes[laneIndex].points[pointIndex + j].carwhoReserved = carTsai;
                        TSNavigation.TSReservedPoints newReservation = default(TSNavigation.TSReservedPoints);
                        newReservation.point = pointIndex + j;
                        newReservation.lane = laneIndex;
                        newReservation.connector = -1;
                        carNav.reservedPoints.Enqueue(newReservation);
                    }
                    // The car goes on the middle point of the span, faces the next point and is
                    // raised by respawnAltitude. With pointIndex 10 and jumpNum 5, integer
                    // division puts it on point 12 facing point 13.
                    var tempRot = Quaternion.LookRotation(manager.lanes[laneIndex].points[(pointIndex + jumpNum / 2) + 1].point + globalPointOffset - (manager.lanes[laneIndex].points[pointIndex + jumpNum / 2].point + globalPointOffset));
                    carOriginal.transform.position = manager.lanes[laneIndex].points[pointIndex + jumpNum / 2].point + globalPointOffset + Vector3.up * respawnAltitude;
                    carOriginal.transform.rotation = tempRot;
                    // AddTrafficCar takes the AI by ref, so the base-typed alias trafficAI is
                    // passed instead of carTsai.
                    AddTrafficCar(ref trafficAI);
                    trafficCarsPositions[carIndex] = carTsai.transform.position;

                    // - CAR NAVIGATION INITIALIZATION
                    carNav.lanes = manager.lanes;
                    carNav.wasTravelingOnConnector = false;
                    carNav.travelingOnConector = false;
                    carNav.lastLane = carNav.currentLane;
                    carNav.RelativeWaypointPosition = Vector3.zero;
                    carNav.RelativeWaypointPositionOnCar = Vector3.zero;
                    carNav.relativeWPosMagnitude = 0;
                    carNav.selectedConnector = 0;
                    carNav.lastSelectedConnector = null;
                    carNav.starting = true;
                    // The target waypoint is the last reserved point, while the on-car and
                    // steering waypoints stay at the first.
                    carNav.currentWaypoint = pointIndex + jumpNum - 1;
                    carNav.currentLane = laneIndex;
                    carNav.currentWaypointOnCar = pointIndex;
                    carNav.previousWaypointSteer = pointIndex;
                    carNav.waypoints = manager.lanes[laneIndex].points;
                    carNav.lastWaypoints = carNav.waypoints;
                    carNav.lastLaneIndex = laneIndex;
                    carNav.lastConnectorIndex = -1;
                    carNav.currentMaxSpeed = Mathf.Min(manager.lanes[laneIndex].localizedMaxSpeed, trafficAI.MaxCarSpeed);

                    // - TSAI BASIC SETTINGS INITIALIZATION
                    carTsai.nextPathIndex = 0;
                    carTsai.segDistance = 0;
                    carTsai.currentConnector = null;
                    carTsai.lane = 0;
                    carTsai.brakeSpeeds.Clear();
                    carTsai.carDepth = carBounds.size.z;
                    carTsai.carWidth = carBounds.size.x;
                    carTsai.carHeight = carBounds.size.y;
                    // Curve tracking starts one point past the reserved span, and currenPoint is
                    // read at that index.
                    carTsai.previousWaypointCurve = pointIndex + jumpNum;
                    carTsai.currenPoint = carNav.lastWaypoints[carTsai.previousWaypointCurve];

                    carNav.AddNextTrackToPath();

                    carTsai.Enable(true);
                    carTsai.fullStop = false;
                    carNav.GetLaneMaxSpeed();
                    carNav.SetCarOccupationLength();

                    // Occupation is added after SetCarOccupationLength has run for this car, using
                    // the same rounded-percentage formula as the lane-point overload above.
                    carNav.lanes[carNav.currentLane].totalOcupation += Mathf.Round((carNav.CarOcupationLenght / carNav.lanes[carNav.currentLane].totalDistance) * 100);
                    carNav.AddOcupiedLane(carNav.currentLane);

                    // Marks the slot as near and hands the car, with its slot index, to the event
                    // trigger assignment.
                    trafficCarsFarIndexes[carIndex] = false;
                    AssignCarToEvenTrigger(carTsai, carIndex);
                }
                else
                {
                    // - CAR NAVIGATION INITIALIZATION
                    carNav.lanes = manager.lanes;
                    // A rejected vehicle still takes its slot so the arrays stay fully populated.
                    // It is sized, disabled, parked at unusedCarsPosition, marked far and counted
                    // in _totalFarCars.
                    AddTrafficCar(ref trafficAI);
                    trafficCarsPositions[carIndex] = carTsai.transform.position;
                    carTsai.carDepth = carBounds.size.z;
                    carTsai.carWidth = carBounds.size.x;
                    carTsai.carHeight = carBounds.size.y;

                    carNav.SetCarOccupationLength();
                    carTsai.Enable(false);
                    carTsai.transform.position = unusedCarsPosition;
                    trafficCarsFarIndexes[carIndex] = true;
                    _totalFarCars++;
                }

                // carIndex advances for every vehicle, spawned or not, so it always equals i.
                carIndex++;
            }

            // The base Initialize runs only after every slot has been populated.
            Initialize();
        }
    }

    /// <summary>
    /// Starts tracking an emergency vehicle for the distance check in Update.
    /// </summary>
    public void AddEmercencyVehicleToSpawned(GameObject obj)
    {
        _spawnedEmergencyVehicles.Add(obj);
    }

    /// <summary>
    /// Replaces both the tracked overtaking vehicle and the pool it will be parked under.
    /// </summary>
    public void AddOvertakingVehicleToSpawned(GameObject obj, GameObject entitiesPool)
    {
        _overtakingVehicle = obj;
        _entitiesPool = entitiesPool;
    }

    #endregion Class Methods

    #region Class Methods

    /// <summary>
    /// initializeOnStart is cleared before the base Awake so the injected-list path is in place
    /// from the start.
    /// </summary>
    protected override void Awake()
    {
        initializeOnStart = false;

        initializeOnStart = false;

        base.Awake();
    }

    #endregion Class Methods

    /// <summary>
    /// Serializable pair of a vehicle id and a proportion. Range keeps each proportion within 0 to
    /// 100 in the inspector, but nothing here checks that the total stays within 100, as the
    /// tooltip requires.
    /// </summary>
    [System.Serializable]
    public class AIVehicleProportion
    {
        public VehicleFactory.TrafficVehicleInfo.Id Id;

        [Range(0, 100)]
        [Tooltip("La suma de las proporciones no debe superar 100")]
        public int Proportion;
    }
}
