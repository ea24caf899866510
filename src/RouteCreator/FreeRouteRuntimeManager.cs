/*
 * Drives the free-route characters of a scene and answers queries about them, with each route
 * looked up by name. Every frame, Update advances each playing route and, for stopped routes that
 * still flag their extra characters, runs a separate update. Most setters and getters act on the
 * node the main character is currently on, and convert speeds between km/h and m/s. When both the
 * main vehicle and the route entities are flagged ready, it builds 20-point horizontal perimeter
 * rings with cumulative angles, which later distance and overtake queries use. It also keeps a
 * hidden, far-off pool for cached characters, and it resends arrow-to-entity network pairs when a
 * client asks for them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TellaDor.Services;
using VehicleDynamics;
using CommonGenius.Collections;
using MojoSharp.Machine;
using DG.Tweening;
using Zenject;

namespace RouteCreator
{
    public class FreeRouteRuntimeManager : MonoBehaviour
    {
        /// <summary>
        /// Selects which side of a perimeter query is meant. uv takes its extents and transform
        /// from _vehicleService.MainVehicle, and FrEntity takes them from the character of the
        /// named route.
        /// </summary>
        public enum TargetType
        {
            uv,
            FrEntity
        }

        [Inject]
        private IVehicleService _vehicleService = null;

        [Inject]
        INetworkMessageService networkMessageService;
        [Inject]
        ICoroutineService coroutineService;

        /// <summary>
        /// Holds the same controllers as _freeRoutes. It is used for lookup by routeData.id and for
        /// sizing the per-route perimeter arrays, so both collections are expected to hold the same
        /// routes in the same order.
        /// </summary>
        public List<FreeRouteController> _freeRoutesList = new List<FreeRouteController>();
        /// <summary>
        /// Keyed by route name. The code reads it both by name and by position (GetRouteIndex gives
        /// the position), so that position must match the index used in
        /// _frcharacterPerimeterLocalPoints and _frcharacterPerimeterAngles.
        /// </summary>
        public CommonGenius.Collections.OrderedDictionary<string, FreeRouteController> _freeRoutes = new CommonGenius.Collections.OrderedDictionary<string, FreeRouteController>();

        [SerializeField]
        private bool _startFreeRoutes = false;

        public bool startFreeRoutes
        {
            get
            {
                return _startFreeRoutes;
            }
            set
            {
                _startFreeRoutes = value;
            }
        }

        public Dictionary<string, TMFreeRouteData> _initSettings;

        /// <summary>
        /// This one flag is shared by all routes. PlayRoute and ResetRoute clear it, and
        /// GetEntityHasCollided returns it whatever route name is passed in.
        /// </summary>
        [HideInInspector]
        public bool _hasCollided = false;

        /// <summary>
        /// Needs networkMessageService to be injected before the call. After this, each
        /// FREEROUTEARROW_INITSETTINGS_REQUEST resends every pair in netIdsSync.
        /// </summary>
        public void SubscribeToNetMessages()
        {
            networkMessageService.RegisterServerMessageHandler(NetMessageType.FREEROUTEARROW_INITSETTINGS_REQUEST, OnFrArrowSettingsRequested);
        }

        /// <summary>
        /// Bitmask of the three ground layers, built in Start.
        /// </summary>
        [HideInInspector]
        public int groundLayerMask;

        /// <summary>
        /// When true, IsCharacterActive always returns false, so GetDistanceToUserVehicle and
        /// GetOvertakeDistance return 0.
        /// </summary>
        [HideInInspector]
        public bool isFinalizedScene;

        public FreeRoute mojoHandlerRef;

        /// <summary>
        /// Filled by the vehicle-ready callback in Start. DistanceToUserVehicleSettings and the
        /// perimeter queries read these, so they need that callback to have run first.
        /// </summary>
        private VehicleMeshDescriptor _vMeshDescriptor;
        private SkinnedMeshRenderer _vMainSkinnedMesh;

        private Transform _userVehicleTransform;
        /// <summary>
        /// Twenty local points around the main vehicle, each with its cumulative angle in
        /// _userVehiclePerimenterAngles. SetVehiclesPerimeter rebuilds them.
        /// </summary>
        private Vector3[] _userVehiclePerimenterLocalPoints;
        private float[] _userVehiclePerimenterAngles;
        /// <summary>
        /// Jagged arrays indexed by route position. A vehicle character gets 20 points and angles,
        /// and any other character gets a single zero point.
        /// </summary>
        private Vector3[][] _frcharacterPerimeterLocalPoints;
        private float[][] _frcharacterPerimeterAngles;
        private bool _userVehicleReady = false;
        /// <summary>
        /// Half-way height between the main vehicle's mesh centre and the last entity measured.
        /// GetOvertakeEvaluationLocalPoint and GetDistanceToUserVehicle overwrite it on each call,
        /// and the gizmo drawing reads whatever value was last stored.
        /// </summary>
        private float _averageVehicleHeight;
        /// <summary>
        /// Local z, in the main vehicle's transform, of perimeter point 0 placed from the skinned
        /// mesh centre. GetOvertakeDistance subtracts it so the result is measured from that front
        /// point and not from the transform origin.
        /// </summary>
        private float _transfToMeshNorthPointUVDistance;
        private bool _frEntityReady = false;
        private bool _vehiclesReady = false;

        /// <summary>
        /// The setter runs DistanceToUserVehicleSettings whenever both flags are true after the
        /// assignment. Setting this to true again while FrEntitiesReady is true rebuilds every
        /// perimeter.
        /// </summary>
        public bool UserVehicleReady
        {
            get
            {
                return _userVehicleReady;
            }
            set
            {
                _userVehicleReady = value;
                if (UserVehicleReady && FrEntitiesReady)
                {
                    DistanceToUserVehicleSettings();
                }
            }
        }

        /// <summary>
        /// Works like UserVehicleReady, so whichever of the two flags becomes true last triggers
        /// the perimeter setup.
        /// </summary>
        public bool FrEntitiesReady
        {
            get { return _frEntityReady; }
            set
            {
                _frEntityReady = value;
                if (UserVehicleReady && FrEntitiesReady)
                {
                    DistanceToUserVehicleSettings();
                }
            }
        }

        /// <summary>
        /// Builds the ground mask, registers the main-vehicle ready callback, and creates the
        /// entity pool.
        /// </summary>
        void Start()
        {
            // Each layer index becomes a single bit, and the three bits are OR-ed together into
            // groundLayerMask.
            int p_ground_brakes_stations_landmarks = 1 << LayerMask.NameToLayer("P_Ground");
            int p_sand_terrain = 1 << LayerMask.NameToLayer("P_SandTerrain");
            int p_ground_terrain = 1 << LayerMask.NameToLayer("P_GroundTerrain");
            groundLayerMask = p_ground_brakes_stations_landmarks | p_sand_terrain | p_ground_terrain;

            _vehicleService.SubscribeVehicleReady(() =>
            {
                if (_vehicleService.MainVehicle == null) return;//safety to prevent race condition reporting error

                _vMeshDescriptor = _vehicleService.MainVehicle.GetComponentInVehicle<VehicleMeshDescriptor>();
                _vMainSkinnedMesh = _vMeshDescriptor.mainSkinnedMesh;
                _userVehicleTransform = _vehicleService.MainVehicle.Model3D.transform;

                // This goes through the property setter, so if the route entities are already
                // ready, the perimeters are built right here, inside the callback.
                UserVehicleReady = true;
            });
            // The pool object is inactive and sits at (5000, 5000, 5000), so any character
            // parented under it is hidden and far from the terrain.
            disabledEntitiesPool = new GameObject("FreeRouteEntityPool");
            disabledEntitiesPool.transform.position = new Vector3(5000, 5000, 5000);
            disabledEntitiesPool.SetActive(false);
        }

        //temporal pool for cached characters. pool is position far away from terrain, so that no character is visible when waiting for delay.
        GameObject disabledEntitiesPool;
        /// <summary>
        /// The character is parented under the pool with its local position and rotation reset.
        /// IsCharacterActive then treats it as inactive because of this parent.
        /// </summary>
        public void AddToDisabledEntitiesPool(Transform transf)
        {
            disabledEntitiesPool.transform.AddChildAndResetItsLocalPositionAndRotation(transf);
        }

        //temporal position for characters without route nodes to be spawn.
        public Vector3 PoolPos
        {
            get
            {
                return disabledEntitiesPool.transform.position;
            }
        }

        /// <summary>
        /// Returns the route's position in the ordered dictionary, which is the integer index used
        /// throughout the perimeter arrays.
        /// </summary>
        int GetRouteIndex(string routeName)
        {
            return _freeRoutes.IndexOfKey(routeName);
        }

        /// <summary>
        /// Runs once per frame. A playing route gets its normal Update; otherwise only routes with
        /// extraCharsNeedUpdate get the stopped-route update for their extra characters.
        /// </summary>
        void Update()
        {
            foreach (var route in _freeRoutes.Values)
            {
                if (route.IsPlaying) route.Update();
                else if (route.extraCharsNeedUpdate) route.ExtraCharsOnrouteStopUpdate();
            }

            _vehiclesReady = (UserVehicleReady && FrEntitiesReady);
        }
        /// <summary>
        /// Starting a route also clears the shared collision flag.
        /// </summary>
        public void PlayRoute(string routeName)
        {
            _freeRoutes[routeName].Play();
            _hasCollided = false;
        }
        public void StopRoute(string routeName)
        {
            _freeRoutes[routeName].Stop();
        }
        public void ResumeRoute(string routeName)
        {
            _freeRoutes[routeName].Resume();
        }

        /// <summary>
        /// Looks for the hit transform first among the main characters of all routes, and then
        /// among each route's extra characters.
        /// </summary>
        public void StopRouteOnHit(Transform character)
        {
            // FirstOrDefault on an empty match gives a default pair, whose Value is null, so the
            // IsNotNull check below decides which branch runs.
            var route = _freeRoutes.FirstOrDefault(pair => pair.Value.character.transform == character).Value;
            if (route.IsNotNull())
            {
                route.Stop();
            }
            else
            {
                //if character is an extra character
                route = _freeRoutes.FirstOrDefault(pair => pair.Value.extraChars != null && pair.Value.extraChars.Select(extraChar => extraChar.transform).Contains(character)).Value;
                // When an extra character was hit, the route also stops its extra-character
                // updates and the coroutines started on the route controller.
                if (route.IsNotNull())
                {
                    route.Stop();
                    route.extraCharsNeedUpdate = false;
                    coroutineService.StopAllCoroutines(route);
                }
            }
        }
        public string GetEntitiy(string routeName)
        {
            return _freeRoutes[routeName].routeData.prefab;
        }

        public void SetEntity(string routeName, string prefabName)
        {
            _freeRoutes[routeName].SetEntity(prefabName);
        }

        /// <summary>
        /// Stored in m/s and returned in km/h.
        /// </summary>
        public float GetInitialSpeed(string routeName)
        {
            //converting from m/s to kh
            return _freeRoutes[routeName].routeData.initialSpeed * Utils.MeterPerSecond2KilometerPerHour;
        }
        /// <summary>
        /// Takes km/h and stores m/s. For example, 36 km/h × 0.2777778 gives about 10 m/s.
        /// </summary>
        public void SetInititalSpeed(string routeName, float initSpeed)
        {
            //converting from kh to ms
            _freeRoutes[routeName].routeData.initialSpeed = initSpeed * 0.2777778f;
        }

        public bool IsPlaying(string routeName)
        {
            return _freeRoutes[routeName].IsPlaying;
        }

        public bool GetLoop(string routeName)
        {
            return _freeRoutes[routeName].routeData.loop;
        }

        public void SetLoop(string routeName, bool loop)
        {
            _freeRoutes[routeName].routeData.loop = loop;
        }

        public void ResetRoute(string routeName)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            _freeRoutes[routeName].ResetRoute();
            _hasCollided = false;
        }
        /// <summary>
        /// Searches _freeRoutesList by routeData.id and returns null if no route has that id.
        /// </summary>
        public FreeRouteController GetFrcFromRouteId(int routeId)
        {
            return _freeRoutesList.Find(x => x.routeData.id == routeId);
        }

        /// <summary>
        /// Drops the references to the route collections and to each route's extra characters when
        /// the component is destroyed.
        /// </summary>
        void OnDestroy()
        {
            _freeRoutes.Clear();
            _freeRoutes = null;
            _freeRoutesList.ForEach(route =>
            {
                if (route.extraChars != null)
                {
                    route.extraChars = null;
                }
            });
            _freeRoutesList.Clear();
            _freeRoutesList = null;
        }

        /// <summary>
        /// Each node after currentNode is cloned from the node before it, passing in its own
        /// NodePos. The loop runs forward, so node c+1 takes from c, then c+2 takes from the c+1
        /// just updated, and so on to the last node. If currentNode is the last node, the loop does
        /// nothing.
        /// </summary>
        public void SetNextNodesAsPrevious(string routeName, int currentNode)
        {
            for (int i = currentNode + 1; i < _freeRoutes[routeName].routeData.nodes.NodeCount; i++)
            {
                Vector3 value = _freeRoutes[routeName].routeData.nodes[i].NodePos;
                _freeRoutes[routeName].routeData.nodes[i].Clone(_freeRoutes[routeName].routeData.nodes[i - 1], value);
            }
        }
        /// <summary>
        /// Every node setter below follows the same order: first copy the current node onto all
        /// later nodes, then change the current node. Later nodes therefore get the current node's
        /// settings as they were before this change, and only the current node gets the new value.
        /// </summary>
        public void SetRouteLights(string routeName, bool lights)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            SetNextNodesAsPrevious(routeName, currentNode);

            _freeRoutes[routeName].routeData.nodes[currentNode].Lights = lights;
        }

        public void SetRouteBlinkerLights(string routeName, int blinkerLights)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            SetNextNodesAsPrevious(routeName, currentNode);

            _freeRoutes[routeName].routeData.nodes[currentNode].BlinkerLights = blinkerLights;
        }

        public void SetRouteBackwardsLights(string routeName, bool backwardsLights)
        {
            int currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            SetNextNodesAsPrevious(routeName, currentNode);

            _freeRoutes[routeName].routeData.nodes[currentNode].BacwardsLights = backwardsLights;
        }

        public void SetRouteBackwards(string routeName, bool backwards)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            SetNextNodesAsPrevious(routeName, currentNode);

            _freeRoutes[routeName].routeData.nodes[currentNode].Backwards = backwards;
        }

        /// <summary>
        /// Turning forced speed on or off also starts the route if it was not playing.
        /// </summary>
        public void SetRouteIsForcedSpeed(string routeName, bool isFporcedSpeed)
        {
            int currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            SetNextNodesAsPrevious(routeName, currentNode);

            _freeRoutes[routeName].routeData.nodes[currentNode].ForceVehicleSpeed = isFporcedSpeed;

            if (!_freeRoutes[routeName].IsPlaying)
                _freeRoutes[routeName].IsPlaying = true;
        }

        public void SetRouteToForcedSpeed(string routeName, float speed)
        {
            int currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            SetNextNodesAsPrevious(routeName, currentNode);

            _freeRoutes[routeName].routeData.nodes[currentNode].ForceVehicleSpeed = true;
            // Converts km/h back to m/s by dividing by the m/s-to-km/h factor, so it stays
            // consistent with how GetInitialSpeed and getEntityMaxSpeed convert the other way.
            double speedInMs = speed / Utils.MeterPerSecond2KilometerPerHour;
            _freeRoutes[routeName].routeData.nodes[currentNode].forcedSpeed = (float)speedInMs;

            if (!_freeRoutes[routeName].IsPlaying)
                _freeRoutes[routeName].IsPlaying = true;
        }


        /// <summary>
        /// The max speed is given in km/h and stored in m/s. Unlike the forced-speed and
        /// acceleration setters, this one does not start the route.
        /// </summary>
        public void SetRouteMaxSpeed(string routeName, float speed)
        {
            int currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            SetNextNodesAsPrevious(routeName, currentNode);

            float speedInMs = speed / Utils.MeterPerSecond2KilometerPerHour;

            _freeRoutes[routeName].routeData.nodes[currentNode].MaxSpeed = speedInMs;
        }

        /// <summary>
        /// The acceleration is stored as given, with no unit conversion, and the route is started
        /// if it was stopped.
        /// </summary>
        public void SetRouteAcceleration(string routeName, float accel)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            SetNextNodesAsPrevious(routeName, currentNode);

            _freeRoutes[routeName].routeData.nodes[currentNode].AccelerationInms2 = accel;

            if (_freeRoutes[routeName].IsPlaying == false)
                _freeRoutes[routeName].IsPlaying = true;
        }

        public void SetRouteBrakeIntensity(string routeName, float brakeIntensity)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            SetNextNodesAsPrevious(routeName, currentNode);

            _freeRoutes[routeName].routeData.nodes[currentNode].BrakeIntensity = brakeIntensity;
        }

        public bool GetEntityLights(string routeName)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            return _freeRoutes[routeName].routeData.nodes[currentNode].Lights;
        }

        public int GetEntityBlinkerLights(string routeName)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            return _freeRoutes[routeName].routeData.nodes[currentNode].BlinkerLights;
        }

        public bool GetEntityBackwardsLights(string routeName)
        {
            int currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            return _freeRoutes[routeName].routeData.nodes[currentNode].BacwardsLights;
        }

        public bool GetEntityBackwards(string routeName)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            return _freeRoutes[routeName].routeData.nodes[currentNode].Backwards;
        }

        public bool GetEntityIsForcedSpeed(string routeName)
        {
            int currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            return _freeRoutes[routeName].routeData.nodes[currentNode].ForceVehicleSpeed;
        }

        /// <summary>
        /// The live speed vector's length is converted to km/h and rounded to one decimal. For
        /// example, 12.34 km/h becomes 12.3.
        /// </summary>
        public float GetEntitySpeed(string routeName)
        {
            //converting ms to kmh
            float kmSpeed = (float)Math.Round(_freeRoutes[routeName].character.speed.magnitude * Utils.MeterPerSecond2KilometerPerHour, 1);
            return kmSpeed;
        }

        public float getEntityMaxSpeed(string routeName)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            float kmSpeed = _freeRoutes[routeName].routeData.nodes[currentNode].MaxSpeed * Utils.MeterPerSecond2KilometerPerHour;
            return kmSpeed;
        }

        /// <summary>
        /// Rounds the acceleration's magnitude to one decimal and gives it the character's
        /// accelSign, so braking can come back negative.
        /// </summary>
        public float GetEntityAccel(string routeName)
        {
            double accel = (float)Math.Round(_freeRoutes[routeName].character.accel.magnitude, 1);
            return (_freeRoutes[routeName].character.accelSign * (float)accel);
        }

        public float GetEntityBrakeIntensity(string routeName)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            return _freeRoutes[routeName].routeData.nodes[currentNode].BrakeIntensity;
        }
        public bool GetEntityIsPasive(string routeName)
        {
            var currentNode = _freeRoutes[routeName].mainCharCurrenNode;
            return _freeRoutes[routeName].routeData.nodes[currentNode].IsPasiveNode;
        }

        /// <summary>
        /// Restores the route data from the snapshot made by StoreInitSettingsForAllRoutes, so that
        /// method has to run before this one.
        /// </summary>
        public void ResetRouteToSavedSettings(string routeName)
        {
            _freeRoutes[routeName].routeData.resetToInitValues();
        }

        /// <summary>
        /// Takes a snapshot of every route's current data, which ResetRouteToSavedSettings later
        /// restores.
        /// </summary>
        public void StoreInitSettingsForAllRoutes()
        {
            _freeRoutes.Values.ToList().ForEach(route =>
            {
                route.routeData.createInitDataStruct();
            });
        }

        /// <summary>
        /// routeName is not used here. The result is the single flag shared by all routes.
        /// </summary>
        public bool GetEntityHasCollided(string routeName)
        {
            return _hasCollided;
        }

        /// <summary>
        /// Sets the main character's visibility and records it in isCharacterVisible.
        /// </summary>
        public void Enable(string routeName, bool enable)
        {
            _freeRoutes[routeName].SetCharacterVisible(enable);
            _freeRoutes[routeName].isCharacterVisible = enable;
            // Extra characters get the same visibility only while their stopped-route updates are
            // on, and only if the array exists and has no null entry. Otherwise they are left as
            // they are.
            if(_freeRoutes[routeName].extraCharsNeedUpdate && _freeRoutes[routeName].extraChars != null && !_freeRoutes[routeName].extraChars.Contains(null)) _freeRoutes[routeName].extraChars.ToList().ForEach(extraChar => _freeRoutes[routeName].SetCharacterVisible(enable, extraChar));

        }

        public void Kill(string routeName)
        {
            _freeRoutes[routeName].Kill();
        }



        /// <summary>
        /// This could be all automated to a void where multiple routes ca use the same comp.
        /// </summary>
        void DistanceToUserVehicleSettings()
        {
            // The outer arrays are sized from _freeRoutesList, but the loop reads _freeRoutes by
            // position, so both must have the same count and order.
            _frcharacterPerimeterLocalPoints = new Vector3[_freeRoutesList.Count][];
            _frcharacterPerimeterAngles = new float[_freeRoutesList.Count][];
            for (int i = 0; i < _freeRoutesList.Count; i++)
            {
                // These arrays are allocated here so that SetVehiclesPerimeter can write a
                // non-vehicle's single slot in place. For a vehicle, the allocation is replaced by
                // new arrays.
                if (_freeRoutes[i].character.isVehicle)
                {
                    _frcharacterPerimeterLocalPoints[i] = new Vector3[20];
                    _frcharacterPerimeterAngles[i] = new float[20];
                }
                else
                {
                    _frcharacterPerimeterLocalPoints[i] = new Vector3[1];
                    _frcharacterPerimeterAngles[i] = new float[1];
                }
                // This rebuilds the main vehicle's ring on each pass as well, so after the loop it
                // reflects the last route's call.
                SetVehiclesPerimeter(_freeRoutes[i].routeData.name);

            }

            // Point 0 is the middle of the front edge, at (0, 0, extents.z).
            Vector3 userv = _userVehiclePerimenterLocalPoints[0];
            // Places that point in world space starting from the skinned mesh centre and not from
            // the transform origin, because the two can differ.
            Vector3 userMeshPos = (_vMeshDescriptor.mainSkinnedMesh.bounds.center + _userVehicleTransform.forward * userv.z + _userVehicleTransform.right * userv.x);
            // For example, if the mesh centre is 0.3 ahead of the transform and extents.z is 2.1,
            // this gives about 2.4.
            _transfToMeshNorthPointUVDistance = _userVehicleTransform.InverseTransformPoint(userMeshPos).z;

        }

        /// <summary>
        /// The main vehicle's points must be built before its angles, because
        /// HorizontalPerimeterAngles reads _userVehiclePerimenterLocalPoints. The same order
        /// applies to the route character's points and angles.
        /// </summary>
        void SetVehiclesPerimeter(string routeName)
        {
            int id = GetRouteIndex(routeName);


            _userVehiclePerimenterLocalPoints = HorizontalPerimeterPoints(TargetType.uv, routeName);
            _userVehiclePerimenterAngles = HorizontalPerimeterAngles(TargetType.uv, routeName);

            if (_freeRoutes[GetRouteIndex(routeName)].character.isVehicle)
            {
                _frcharacterPerimeterLocalPoints[id] = HorizontalPerimeterPoints(TargetType.FrEntity, routeName);
                _frcharacterPerimeterAngles[id] = HorizontalPerimeterAngles(TargetType.FrEntity, routeName);
            }
            else
            {
                // A non-vehicle character is treated as a single point at its own origin, with
                // angle 0.
                _frcharacterPerimeterLocalPoints[id][0] = Vector3.zero;
                _frcharacterPerimeterAngles[id][0] = 0;
            }


        }
        /// <summary>
        /// Builds a 20-point ring on the horizontal plane from the half-extents. It starts at the
        /// front centre, runs back along the left side (x = -extents.x), across the rear, and
        /// forward along the right side. The long sides are split at thirds of extents.z.
        /// </summary>
        Vector3[] HorizontalPerimeterPoints(TargetType targetType, string routeName)
        {
            // Fallback for a missing route name: one zero point.
            if (targetType == TargetType.FrEntity && string.IsNullOrEmpty(routeName)) { Debug.LogError("Horizontal perimeter called without specifying the route name. Need route name to know the character's perimeter points"); return new Vector3[1]; }

            Vector3[] points = new Vector3[20];

            // This is read even for TargetType.FrEntity, so the main vehicle must exist whenever
            // this method is called.
            Vector3 userVehicleLocalExtents = _vehicleService.MainVehicle.GetComponentInVehicle<EncapsulateColliderUtility>().localBounds.extents;

            // For TargetType.uv, the extents come from the main vehicle's collider bounds. For
            // TargetType.FrEntity, they come from the character's meshExtents.
            Vector3 localExtents = targetType == TargetType.uv ? userVehicleLocalExtents : _freeRoutes[routeName].character.meshExtents;
            float yOffset = 0;
            // yOffset is 0, so every point lies in the local horizontal plane. The height is added
            // later from the average of the two mesh heights.
            points[0] = new Vector3(0, yOffset, localExtents.z);
            points[1] = new Vector3((localExtents.x * -1f) / 2, yOffset, localExtents.z);
            points[2] = new Vector3(localExtents.x * -1, yOffset, localExtents.z);
            points[3] = new Vector3(localExtents.x * -1, yOffset, (localExtents.z * 2 / 3));
            points[4] = new Vector3(localExtents.x * -1, yOffset, (localExtents.z * 1 / 3));
            points[5] = new Vector3(localExtents.x * -1, yOffset, 0);
            points[6] = new Vector3(localExtents.x * -1, yOffset, (localExtents.z * -1 / 3));
            points[7] = new Vector3(localExtents.x * -1, yOffset, (localExtents.z * -2 / 3));
            points[8] = new Vector3(localExtents.x * -1, yOffset, localExtents.z * -1);
            points[9] = new Vector3((localExtents.x * -1) / 2, yOffset, localExtents.z * -1);
            points[10] = new Vector3(0, yOffset, localExtents.z * -1);
            points[11] = new Vector3((localExtents.x * 1) / 2, yOffset, localExtents.z * -1);
            points[12] = new Vector3(localExtents.x, yOffset, localExtents.z * -1);
            // The right-side points are assigned out of numeric order, but each index still gets
            // its place on the ring. Index 12 is the rear-right corner, 13–17 climb from -2/3 z to
            // +2/3 z, and 18 is the front-right corner.
            points[15] = new Vector3(localExtents.x, yOffset, 0);
            points[13] = new Vector3(localExtents.x, yOffset, (localExtents.z * -2 / 3));
            points[14] = new Vector3(localExtents.x, yOffset, (localExtents.z * -1 / 3));
            points[16] = new Vector3(localExtents.x, yOffset, (localExtents.z * 1 / 3));
            points[17] = new Vector3(localExtents.x, yOffset, (localExtents.z * 2 / 3));
            points[18] = new Vector3(localExtents.x, yOffset, localExtents.z);
            points[19] = new Vector3(localExtents.x / 2, yOffset, localExtents.z);
            return points;
        }

        /// <summary>
        /// Gives cumulative horizontal angles around the ring. angles[i] is the sum of the angles
        /// between consecutive point vectors, from point 0 up to point i+1. The last entry adds the
        /// closing step from point 19 back to point 0, so for a ring around the origin it totals
        /// 360.
        /// </summary>
        float[] HorizontalPerimeterAngles(TargetType targetType, string routeName)
        {
            float[] angles = new float[20];

            // For TargetType.FrEntity, this reads the route's perimeter points, so those must
            // already be stored in _frcharacterPerimeterLocalPoints.
            Vector3[] points = (targetType == TargetType.uv) ? _userVehiclePerimenterLocalPoints : _frcharacterPerimeterLocalPoints[GetRouteIndex(routeName)];

            float angle = 0;
            Vector3 nextpoint;
            Vector3 point;
            for (int i = 0; i <= points.Length - 2; i++)
            {
                point = points[i];
                nextpoint = points[i + 1];

                // Vector3.Angle is unsigned and measured from the local origin. For example, with
                // extents x=1 and z=2, point 0 (0,0,2) to point 1 (-0.5,0,2) gives about 14.04°,
                // and adding point 1 to point 2 (-1,0,2) brings the total to about 26.57°.
                angle += Vector3.Angle(point, nextpoint);
                angles[i] = angle;
            }
            // The wrap-around step closes the ring, so the last slot holds the full sweep.
            point = points[points.Length - 1];
            nextpoint = points[0];
            angle += Vector3.Angle(point, nextpoint);
            angles[points.Length - 1] = angle;
            return angles;
        }


        /// <summary>
        /// Returns a point in the other side's local space. Its x sign tells left from right, and
        /// its z is used for the overtake distance.
        /// </summary>
        Vector3 GetOvertakeEvaluationLocalPoint(TargetType target, int routeIndex)
        {
            Vector3 returnPoint;

            // For TargetType.FrEntity, returns the main vehicle's mesh centre as seen from the
            // route character's transform.
            if (target == TargetType.FrEntity)
            {
                returnPoint = _freeRoutes[routeIndex].character.transform.InverseTransformPoint(_vMeshDescriptor.mainSkinnedMesh.bounds.center);
            }
            else
            {
                // A vehicle is measured from its chassis renderer's bounds centre. Any other
                // character is measured from its transform position.
                Vector3 entityPos = _freeRoutes[routeIndex].character.isVehicle ? _freeRoutes[routeIndex].character.graphicsDescriptor.ChasisRenderer.bounds.center : _freeRoutes[routeIndex].character.transform.position;
                // Stores the half-way height in the shared field, where the gizmo drawing reads it
                // later.
                _averageVehicleHeight = (_vMeshDescriptor.mainSkinnedMesh.bounds.center.y + entityPos.y) / 2;
                // Index 10 is the middle of the rear edge, at (0, 0, -extents.z).
                Vector3 localEntityPerim = _freeRoutes[routeIndex].character.isVehicle ? _frcharacterPerimeterLocalPoints[routeIndex][10] : _freeRoutes[routeIndex].character.transform.position;
                Vector3 entityNorthPerimeterPoint = new Vector3(entityPos.x, _averageVehicleHeight, entityPos.z) + _freeRoutes[routeIndex].character.transform.forward * localEntityPerim.z + _freeRoutes[routeIndex].character.transform.right * localEntityPerim.x;

                Vector3 WideEntityPos = _freeRoutes[routeIndex].character.isVehicle ? entityNorthPerimeterPoint : _freeRoutes[routeIndex].character.transform.position;
                // For a vehicle, that rear point, placed at the average height, is converted into
                // the main vehicle's local space. Any other character's position is converted as
                // it is.
                returnPoint = _userVehicleTransform.InverseTransformPoint(WideEntityPos);
            }
            return returnPoint;
        }

        /// <summary>
        /// Gives the horizontal bearing, in degrees, of the other side as seen from the selected
        /// side's forward axis. The left side gives 0–180 and the right side gives 180–360, which
        /// matches the ring's order of front, left, rear, right.
        /// </summary>
        float GethorizontalAngle(TargetType targetType, string routeName)
        {
            if (targetType == TargetType.FrEntity && string.IsNullOrEmpty(routeName)) { Debug.LogError("gethorizontalAngle called without specifying the route name. Need route name to know the character's perimeter points"); return 0; }

            float pointsAngle = 0;

            int routeIndex = GetRouteIndex(routeName);

            // The route position is taken from the name here, so an unknown name gives whatever
            // index IndexOfKey returns for a missing key.
            Vector3 entityPos = _freeRoutes[routeIndex].character.isVehicle ? _freeRoutes[routeIndex].character.graphicsDescriptor.ChasisRenderer.bounds.center : _freeRoutes[routeIndex].character.transform.position;
            Vector3 origin;
            Vector3 endpoint;
            // For TargetType.uv, the direction runs from the main vehicle's mesh centre to the
            // entity. For TargetType.FrEntity, the direction is reversed.
            if (targetType == TargetType.uv)
            {
                origin = _vMainSkinnedMesh.bounds.center;
                endpoint = entityPos;
            }
            else
            {
                origin = entityPos;
                endpoint = _vMainSkinnedMesh.bounds.center;
            }


            Vector3 dir = endpoint - origin;
            Vector3 up = targetType == TargetType.uv ? _userVehicleTransform.up : _freeRoutes[routeIndex].character.transform.up;
            Vector3 forward = targetType == TargetType.uv ? _userVehicleTransform.forward : _freeRoutes[routeIndex].character.transform.forward;
            // Removes the part of the direction along the chosen up axis, so slopes do not change
            // the bearing.
            Vector3 b = dir - Vector3.Dot(dir, up) * up;
            // Vector3.Angle gives 0–180 with no side, so the sign of the local x below picks the
            // half.
            pointsAngle = Vector3.Angle(forward, b);

            int sign = Math.Sign(GetOvertakeEvaluationLocalPoint(targetType, routeIndex).x);// sign == -1 => left. sign == 1 => right
            // For example, a target straight to the left gives 90 and stays 90. The same target on
            // the right gives 90, which becomes 270. A sign of 0 takes the 360 - angle branch.
            pointsAngle = sign == -1 ? pointsAngle : 360 - pointsAngle;
            return pointsAngle;
        }

        /// <summary>
        /// Draws both perimeter rings of every route as small spheres, white at the nearest point
        /// and green elsewhere, plus a blue sphere at each entity's measuring point.
        /// </summary>
        void drawEntitiesPerimeterPoints()
        {
            int pointIndex = 0;
            foreach (var route in _freeRoutes)
            {
                pointIndex = 0;
                int userVehicleNearestPoint = GetNearestPoint(TargetType.uv, route.Key);
                int nearestPoint = GetNearestPoint(TargetType.FrEntity, route.Key);
                int characterId = GetRouteIndex(route.Value.routeData.name);

                Vector3 entityPos = _freeRoutes[characterId].character.isVehicle ? _freeRoutes[characterId].character.graphicsDescriptor.ChasisRenderer.bounds.center : _freeRoutes[characterId].character.transform.position;
                // Characters that are inactive or parked in the pool are drawn at the main
                // vehicle's mesh height instead of the averaged height.
                float heightToUse = !IsCharacterActive(route.Value.routeData.name) ? _vMainSkinnedMesh.bounds.center.y : (_vMainSkinnedMesh.bounds.center.y + entityPos.y) / 2f;
                foreach (var userv in _userVehiclePerimenterLocalPoints)
                {
                    if (userVehicleNearestPoint != pointIndex)
                    {
                        Gizmos.color = Color.green;
                    }
                    else
                    {
                        Gizmos.color = Color.white;
                    }
                    Gizmos.DrawSphere(new Vector3(_vMainSkinnedMesh.bounds.center.x, heightToUse, _vMainSkinnedMesh.bounds.center.z) + _userVehicleTransform.forward * userv.z + _userVehicleTransform.right * userv.x, 0.1f);

                    pointIndex++;
                }
                pointIndex = 0;
                foreach (var frchar in _frcharacterPerimeterLocalPoints[GetRouteIndex(route.Key)])
                {

                    if (nearestPoint != pointIndex)
                    {
                        Gizmos.color = Color.green;
                    }
                    else
                    {
                        Gizmos.color = Color.white;
                    }

                    Gizmos.DrawSphere(new Vector3(entityPos.x, heightToUse, entityPos.z) + _freeRoutes[GetRouteIndex(route.Key)].character.transform.forward * frchar.z + _freeRoutes[GetRouteIndex(route.Key)].character.transform.right * frchar.x, 0.1f);

                    pointIndex++;
                }
            }
            // The blue markers read _averageVehicleHeight as it was last stored, so their height
            // follows the last distance or overtake query.
            for (int i = 0; i < _freeRoutes.Count; i++)
            {
                Vector3 entityPos = _freeRoutes[i].character.isVehicle ? _freeRoutes[i].character.graphicsDescriptor.ChasisRenderer.bounds.center : _freeRoutes[i].character.transform.position;
                Vector3 localEntityPerim = _freeRoutes[i].character.isVehicle ? _frcharacterPerimeterLocalPoints[i][10] : _freeRoutes[i].character.transform.position;
                Vector3 entityNorthPerimeterPoint = new Vector3(entityPos.x, _averageVehicleHeight, entityPos.z) + _freeRoutes[i].character.transform.forward * localEntityPerim.z + _freeRoutes[i].character.transform.forward * localEntityPerim.x;

                Vector3 WideEntityPos = _freeRoutes[i].character.isVehicle ? entityNorthPerimeterPoint : _freeRoutes[i].character.transform.position;
                Gizmos.color = Color.blue;
                Gizmos.DrawSphere(WideEntityPos, 0.1f);
            }
        }
        /// <summary>
        /// Marks the mesh centre in blue and the transform origin in green. The yellow sphere is
        /// the origin moved forward by _transfToMeshNorthPointUVDistance, which is where point 0
        /// lies along the forward axis.
        /// </summary>
        void drawCenterAndUVNorthPoint()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(_vMainSkinnedMesh.bounds.center, 0.1f);

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(_userVehicleTransform.position, 0.1f);

            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(_userVehicleTransform.position + _transfToMeshNorthPointUVDistance * _userVehicleTransform.forward, 0.1f);
        }
        /// <summary>
        /// Maps the current horizontal bearing to an index on the selected ring by matching it
        /// against the cumulative angles from HorizontalPerimeterAngles.
        /// </summary>
        int GetNearestPoint(TargetType targetType, string routeName)
        {
            if (targetType == TargetType.FrEntity && string.IsNullOrEmpty(routeName)) { Debug.LogError("gethorizontalAngle called without specifying the route name. Need route name to know the character's perimeter points"); return 0; }

            int characterId = GetRouteIndex(routeName);
            // A non-vehicle route character has a single point, so its nearest index is always 0.
            if (!_freeRoutes[characterId].character.isVehicle && targetType != TargetType.uv) return 0;
            float[] points = (targetType == TargetType.uv) ? _userVehiclePerimenterAngles : _frcharacterPerimeterAngles[GetRouteIndex(routeName)];

            float currentAngle = GethorizontalAngle(targetType, routeName);

            float chosenAngle = 0;


            try
            {
                // First throws when currentAngle exceeds every cumulative angle. The exception is
                // logged and chosenAngle falls back to the last cumulative angle.
                chosenAngle = points.First(angle => angle >= currentAngle);
            }
            catch (Exception e)
            {
                Debug.LogError(currentAngle.ToString());
                Debug.LogError(string.Format("Error finding angle: \n {0}", e));
                chosenAngle = points[points.Length - 1];

            }


            // Array.IndexOf returns the first slot that holds the chosen value.
            int nearestPointIndex = Array.IndexOf(points, chosenAngle);

            // After slot 19 the ring wraps back to slot 0.
            int nextIndex = nearestPointIndex != 19 ? nearestPointIndex + 1 : 0;
            // Half the difference between this cumulative angle and the next one. If currentAngle
            // is above points[n] plus this value, the index moves up by one.
            float midValue = ((points[nearestPointIndex] - points[nextIndex]) / 2);
            if (currentAngle > points[nearestPointIndex] + midValue)
            {
                nearestPointIndex += 1;
            }

            return nearestPointIndex;
        }

        /// <summary>
        /// Returns false whenever isFinalizedScene is set. Otherwise, a character counts as active
        /// unless its parent is the pool transform.
        /// </summary>
        private bool IsCharacterActive(string routeName)
        {
            bool isActive = false;
            if (!isFinalizedScene)
            {
                isActive = _freeRoutes[routeName].character.transform.parent != disabledEntitiesPool.transform;
            }

            return isActive;
        }
        /// <summary>
        /// Measures the gap between the nearest point on each perimeter, with both points set to
        /// the same averaged height so height differences do not add to it. Inactive characters
        /// return 0.
        /// </summary>
        public float GetDistanceToUserVehicle(string routeName)
        {
            if (!IsCharacterActive(routeName))
            {
                return 0;
            }

            int characterId = GetRouteIndex(routeName);

            Vector3 entityPos = _freeRoutes[characterId].character.isVehicle ? _freeRoutes[characterId].character.graphicsDescriptor.ChasisRenderer.bounds.center : _freeRoutes[characterId].character.transform.position;

            int userVehicleNearestPoint = GetNearestPoint(TargetType.uv, routeName);
            // Both points use this shared height, the average of the main vehicle's mesh centre y
            // and the entity's y.
            _averageVehicleHeight = (_vMainSkinnedMesh.bounds.center.y + entityPos.y) / 2;
            Vector3 userLocalPoint = _userVehiclePerimenterLocalPoints[userVehicleNearestPoint];
            Vector3 userNearestPoint = new Vector3(_vMainSkinnedMesh.bounds.center.x, _averageVehicleHeight, _vMainSkinnedMesh.bounds.center.z) + _userVehicleTransform.forward * userLocalPoint.z + _userVehicleTransform.right * userLocalPoint.x;

            int nearestPoint = GetNearestPoint(TargetType.FrEntity, routeName);
            Vector3 frLocalPoint = _frcharacterPerimeterLocalPoints[GetRouteIndex(routeName)][nearestPoint];
            Vector3 frNearestPoint = new Vector3(entityPos.x, _averageVehicleHeight, entityPos.z) + _freeRoutes[characterId].character.transform.forward * frLocalPoint.z + _freeRoutes[characterId].character.transform.right * frLocalPoint.x;

            // Rounded to two decimals. For example, 3.14159 becomes 314.159, then 314, then 3.14.
            return (float)Math.Round(Vector3.Distance(userNearestPoint, frNearestPoint) * 100) / 100;
        }

        /// <summary>
        /// Shows how far ahead the entity's measuring point is along the main vehicle's forward
        /// axis, relative to the main vehicle's front point 0. Inactive characters return 0.
        /// </summary>
        public float GetOvertakeDistance(string routeName)
        {
            if (!IsCharacterActive(routeName))
            {
                return 0;
            }

            int routeIndex = GetRouteIndex(routeName);
            // For example, if the local z is 7.5 and the front offset is 2.25, this returns 5.25.
            // A negative result means the point is behind the front point.
            return (float)Math.Round(((GetOvertakeEvaluationLocalPoint(TargetType.uv, routeIndex).z - _transfToMeshNorthPointUVDistance) * 100)) / 100;
        }

        public void SetChasedGizmosActive(string routeName, bool gizmosActive)
        {
            _freeRoutes[routeName].SetChasedGizmosActive(gizmosActive);
        }
        /// <summary>
        /// Stops the coroutines tied to each main character and to each of its extra characters.
        /// </summary>
        public void StopCoroutines()
        {
            _freeRoutes.Values.ToList().ForEach(route =>
            {
                coroutineService.StopAllCoroutines(route.character);
                if (route.extraChars != null && route.extraChars.Length > 0)
                    for (int i = 0; i < route.extraChars.Length; i++)
                    {
                        coroutineService.StopAllCoroutines(route.extraChars[i]);
                    }
            });
        }
        /// <summary>
        /// Maps an arrow's network id (key) to the network id of the entity it belongs to (value).
        /// Each request resends every pair.
        /// </summary>
        public Dictionary<NetworkInstanceId, NetworkInstanceId> netIdsSync = new Dictionary<NetworkInstanceId, NetworkInstanceId>();
        /// <summary>
        /// Server handler: it ignores the message contents and resends the settings for every
        /// recorded arrow.
        /// </summary>
        void OnFrArrowSettingsRequested(NetworkMessage message)
        {
            foreach (var netIdPair in netIdsSync)
            {
                SyncSpecificArrowHierarchyOnSpawn(netIdPair.Key, netIdPair.Value);
            }
        }
        public void SyncSpecificArrowHierarchyOnSpawn(NetworkInstanceId arrowId, NetworkInstanceId entityId)
        {
            // Finds the route whose character has the matching netId. If there is no match, the
            // result is null and the message is not sent.
            FreeRouteController tmpRouteRef = _freeRoutes.Values.ToList().FirstOrDefault(route => route.character.netId == entityId);
            FreeRouteCharacter tmpCharRef = tmpRouteRef != null ? tmpRouteRef.character : null;

            if(tmpCharRef == null)
            {
                Debug.LogError($"character not fould for the net instance id {entityId}");
                return;
            }
            // Sends the arrow id, the entity id, and the character's type and bicycle flag to the
            // other connections.
            FreeRouteArrowNetMessage frArrowNetMessage = new FreeRouteArrowNetMessage(arrowId, entityId, tmpCharRef.type, tmpCharRef.isBicycle);
            networkMessageService.ServerSendMessageToOthers(NetMessageType.FREEROUTEARROW_INITSETTINGS_RESPONSE, frArrowNetMessage);
        }

        public delegate void resetEntityColliderStack();
        public resetEntityColliderStack resetColliderStack;
    }
}
