/*
 * Manages one free route: nodes placed by the user, a path projected onto the ground, a main
 * character that travels along that path, and optional extra characters released at intervals
 * behind it. While EditionStatus is true, nodes are added through InitCreatedFromFactoryFreeRoute,
 * CreateFreeRouteNode and InsertNodeInPoint. Setting EditionStatus to false runs OnRouteClosed,
 * which builds floorPath and the per-segment length and percent tables that movement, node lookup
 * and extra-entity counting all read. Play resets the characters and starts them, and Update then
 * drives CharacterUpdate, which turns the current node's settings into a speed, converts that
 * speed into a path-fraction step, and places and orients the character on the floor.
 * Simulator-mode checks split the behaviour between the training manager editor (_frManager, line
 * renderers, SetActive) and runtime (_frRuntimeManager, disabled pool, network respawn).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using MojoSharp.SmartObjects;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace RouteCreator
{
    /// <summary>
    /// Implements IXmlSerializable so route data travels as a nested FreeRouteData element.
    /// Initialize picks the ground layer mask by mode, and InitCreatedFromFactoryFreeRoute also
    /// calls it explicitly at its end.
    /// </summary>
    public class FreeRouteController : IXmlSerializable, IInitializable
    {
        /// <summary>
        /// The factory passes a start position, but the injected constructor stores nothing; the
        /// position is applied later by calling InitCreatedFromFactoryFreeRoute.
        /// </summary>
        public class FreeRouteFactory : Factory<Vector3, FreeRouteController> { }

        /// <summary>
        /// The optional injections below may stay null when they are not bound. Initialize reads
        /// _frManager only in training manager mode and _frRuntimeManager otherwise, and the other
        /// members follow the same split.
        /// </summary>
        [Inject(Optional = true)]
        TrainingManagerEditorFreeRouteManager _frManager;

        [Inject(Optional = true)]
        FreeRouteNode.NodeFactory _nodeFactory;

        [Inject(Optional = true)]
        FreeRouteLineRenderer.FreeRouteLineRendererFactory _lineRenderFactory;

        [Inject(Optional = true)]
        FreeRouteRuntimeManager _frRuntimeManager;

        [Inject(Optional = true)]
        ArrowAnimationSettings _arrowAnimSettings;

        [Inject(Optional = true)]
        DiContainer _container;

        [Inject]
        readonly FreeRoutesInstaller.FreeRouteSettings _settings;

        [Inject]
        readonly IGameObjectCreationService _goCreationService;

        [Inject]
        readonly ISimulatorModes simMode;

        [Inject]
        readonly ICoroutineService coroutineService;

        [Inject]
        readonly IConfiguration Configuration;

        /// <summary>
        /// Divides distanceTraveled by _pathLength and wraps it with % 1 to get the covered
        /// fraction, then maps that fraction to a node index. For example, 30 travelled on a
        /// 120-long path gives 0.25. This needs OnRouteClosed to have set _pathLength and
        /// _routePartialPercents first.
        /// </summary>
        public int mainCharCurrenNode => GetCurrentNode((character.distanceTraveled / _pathLength) % 1);

        public bool EditionStatus
        {
            get { return _editionStatus; }
            // Only the transition to false does extra work: closing the route builds the floor
            // path and the segment tables. Node creation and insertion return early unless this is
            // true.
            set
            {
                _editionStatus = value;
                if (!_editionStatus)
                {
                    OnRouteClosed();
                }
            }
        }

        public bool IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                _isPlaying = value;
                // Starting playback turns a pedestrian's animator back on if it was off. Stop
                // clears _isPlaying directly, so it never passes through this setter.
                if (_isPlaying && character.isPedestrian && !character.animator.enabled)
                {
                    character.animator.enabled = true;
                }
            }
        }

        public FreeRouteCharacter character;
        /// <summary>
        /// While this is true, CharacterUpdate keeps moving characters even when _isPlaying is
        /// false, so extras can finish their run after the main character stops. Play sets it when
        /// extras exist, and hiding the last extra in SetCharacterVisible clears it.
        /// </summary>
        public bool extraCharsNeedUpdate;
        public bool isClosed = false;
        /// <summary>
        /// Ground-projected points of the line renderer path, filled by OnRouteClosed either from
        /// the serialized floorPoints or by SetFloorPath. All position interpolation, path lengths
        /// and look targets use this array.
        /// </summary>
        public Vector3[] floorPath;
        /// <summary>
        /// When true, OnRouteClosed reuses the stored floor points and SetCharacterInitPosAndRot
        /// keeps the stored characterPosition instead of raycasting to the ground.
        /// </summary>
        public bool isRouteSetFromSerialized = false;
        /// <summary>
        /// Sized by NumOfExtraEntitiesNeeded and filled asynchronously as each spawn completes, so
        /// a null slot means that spawn has not finished yet. Stop and Resume check Contains(null)
        /// before acting on extras.
        /// </summary>
        public FreeRouteCharacter[] extraChars;
        public TMFreeRouteData routeData;

        private bool _editionStatus = false;
        private bool _isPlaying;
        private Vector3 _floorPosition;
        private Vector3 _floorPosLookAt;
        /// <summary>
        /// Total length of floorPath. Dividing a speed by it gives the path fraction covered per
        /// second.
        /// </summary>
        private float _pathLength;
        private float _pathStraightRouteLenght;
        private bool _nodesInserted;
        /// <summary>
        /// Multiplied by a node's BrakeIntensity and added to that node's acceleration. For
        /// example, BrakeIntensity 3 with acceleration 1 gives a net -2.
        /// </summary>
        private const float _brakingDecelerationInms2 = -1;
        /// <summary>
        /// Length of each segment between consecutive control points, indexed by the segment's
        /// starting node.
        /// </summary>
        private float[] _routePartialPaths;
        /// <summary>
        /// Each segment's share of the whole route. Accumulating them gives the boundaries that
        /// GetCurrentNode and GetNeighborNodeIndexes compare against.
        /// </summary>
        private float[] _routePartialPercents;
        private int _groundLayerMask;
        public bool isCharacterVisible = true;
        /// <summary>
        /// Start length of the downward rays in SetFloorPath. It is reset to 32 there and doubled
        /// after misses.
        /// </summary>
        private float _rayLength = 32;
        /// <summary>
        /// Look-ahead distance as a path fraction. 0.02 on a 200-long route is about 4 ahead of the
        /// character.
        /// </summary>
        private const float _lookAheadAmount = 0.02f;
        private Vector3 _lookTarget = Vector3.zero;
        Mesh _mesh;
        /// <summary>
        /// Direction from the character's grounded start position toward node 0, set in
        /// SetCharacterInitPosAndRot. ResetCharacter uses it as the facing and FindFloorAndRotation
        /// uses it for the first look target.
        /// </summary>
        private Vector3 _initDir;
        private bool _isChased = false;
        private ChasedFreeRouteArrow _chaseArrow;
        /// <summary>
        /// Recomputed for whichever character is being updated. UpdateDeltaPath,
        /// FindFloorAndRotation and CharacterUpdate then read it for that same character, so it is
        /// valid only right after that character's movement update.
        /// </summary>
        int _currentNode;
        bool _hasRouteBeenPlayed;

        [Inject]
        public FreeRouteController(Vector3 initPos)
        {
        }

        /// <summary>
        /// A public parameterless constructor lets XmlSerializer create instances when this type is
        /// deserialized through IXmlSerializable.
        /// </summary>
        public FreeRouteController()
        {
        }

        /// <summary>
        /// In editor mode this also creates _mesh, which RouteLineRendererSet needs to bake the
        /// route line. In runtime mode _mesh stays null, and OnRouteClosed draws the line only in
        /// editor mode.
        /// </summary>
        public void Initialize()
        {
            if (simMode.IsTrainingManagerMode())
            {
                _groundLayerMask = _frManager.groundLayerMask;
                _mesh = new Mesh();
                return;
            }
            _groundLayerMask = _frRuntimeManager.groundLayerMask;
        }

        /// <summary>
        /// Needs at least two nodes, because the direction of the first segment is read from nodes
        /// 0 and 1. It puts the character behind the first control point by an offset that depends
        /// on its type, grounds it, then turns it to face node 0. For example, with nodes at
        /// (0,0,0) and (10,0,0), a pedestrian goes to (-2.5,0,0) before grounding.
        /// </summary>
        public void SetCharacterInitPosAndRot(FreeRouteCharacter characterArg = null)
        {
            FreeRouteCharacter characterToSet = characterArg == null ? character : characterArg;
            Vector3 isTheSecondNode = Vector3.Normalize(routeData.nodes[1].NodePos - routeData.nodes[0].NodePos);
            // Stores the character's rotation as it was before this method turns it.
            routeData.characterRotation = characterToSet.eulerAngles;

            switch (characterToSet.type)
            {
                case AssetType.pedrestrian:
                    float pedBoundsZ = 2.5f;
                    characterToSet.transform.position = routeData.nodes.ControlPath[0].position - isTheSecondNode * pedBoundsZ;
                    break;
                case AssetType.ball:
                    float ballBoundsZ = 3f;
                    characterToSet.transform.position = routeData.nodes.ControlPath[0].position - isTheSecondNode * ballBoundsZ;
                    break;
                case AssetType.animal:
                    float animalBoundsZ = 2.5f;
                    characterToSet.transform.position = routeData.nodes.ControlPath[0].position - isTheSecondNode * animalBoundsZ;
                    break;
                default:
                    // Vehicles and any other type not listed get an offset based on mesh depth: a
                    // depth below 2.5 becomes 2.5, otherwise the offset is depth plus 1. For
                    // example, 4.2 gives 5.2 and 1.8 gives 2.5.
                    Mesh mesh = characterToSet.gameObject.transform.GetComponentInChildren<MeshFilter>().mesh;
                    float vehicleBoundsZ = mesh.bounds.size.z;
                    vehicleBoundsZ = vehicleBoundsZ < 2.5f ? 2.5f : mesh.bounds.size.z + 1; 
                    if (characterToSet.type == AssetType.vehicle)
                    {
                        // When the BRT bus preset's prefab name matches the main character's
                        // object name, the offset is fixed at 11.
                        if (_settings.characterOptions.TryGetValue(VehicleFactory.TrafficVehicleInfo.Id.Bus_BRT.ToString(), out Tuple<string, AssetType> BRT_preset) && BRT_preset.Item1 == character.gameObject.name)
                        {
                            vehicleBoundsZ = 11;
                        }
                    }
                    characterToSet.transform.position = routeData.nodes.ControlPath[0].position - isTheSecondNode * vehicleBoundsZ;
                    break;
            }

            if(!isRouteSetFromSerialized)
            {
                // Casts down from 10 above the placed position, trying lengths 1, 2, 4 and so on
                // up to 512, and stops at the first hit.
                int raycastDistance;
                RaycastHit hit;
                for (raycastDistance = 1; !Physics.Raycast(characterToSet.transform.position + new Vector3(0, 10, 0), Vector3.down, out hit, raycastDistance, _groundLayerMask) && raycastDistance < 500;
                    raycastDistance *= 2)
                {
                }
                characterToSet.transform.position = hit.point;                        
            } else
            {
                // A route loaded from serialized data keeps the position it was saved with.
                characterToSet.transform.position = routeData.characterPosition;
            }

            routeData.characterPosition = characterToSet.transform.position;
            
            // Measured from the final grounded position, so the character faces along its approach
            // to node 0.
            _initDir = (routeData.nodes[0].NodePos - characterToSet.transform.position).normalized;
            characterToSet.transform.rotation = Quaternion.LookRotation(_initDir);

            // Stores the resulting yaw in lastYRot, which is the same value ResetCharacter stores
            // for vehicles.
            characterToSet.lastYRot = characterToSet.transform.rotation.eulerAngles.y;
        }

        /// <summary>
        /// Returns true only when all five checks pass. The partial percents minus one must be
        /// below 0.001. Segment lengths measured along LineRendererPath must equal
        /// _routePartialPaths exactly. Those partials must sum exactly to _pathLength. Control path
        /// and line path lengths must match unless nodes were inserted. Control point distances
        /// along the line must never decrease.
        /// </summary>
        bool iTweenMethodsDebug()
        {
            List<float> iTweenpartialMetrics = new List<float>();

            bool monotonicDistances = true;
            for (int i = 1; i < routeData.ControlPath.Length; i++)
            {
                // Distance along LineRendererPath up to each control point. The difference between
                // consecutive distances gives the segment length.
                float currentDistance = RoutesCreatorUtilities.getPartialPathLength(routeData.LineRendererPath, routeData.ControlPath[i].position);
                float previousDistance = RoutesCreatorUtilities.getPartialPathLength(routeData.LineRendererPath, routeData.ControlPath[i - 1].position);

                iTweenpartialMetrics.Add(currentDistance - previousDistance);

                if ((previousDistance > currentDistance) & monotonicDistances)
                {
                    monotonicDistances = false;
                }
            }

            bool PartialPercentagesSum = (_routePartialPercents.ToList().Sum() - 1) < 0.001f;
            bool partialsAreCorrect = _nodesInserted || (RoutesCreatorUtilities.PathLength(routeData.ControlPath) == RoutesCreatorUtilities.PathLength(routeData.LineRendererPath));

            bool rpPathsSum = (_routePartialPaths.ToList().Sum()) == _pathLength;
            bool itweendPartialsMatch = false;

            int n = 0;
            // The flag becomes true only while each value equals its stored partial, and the first
            // mismatch ends the loop with false. An empty list leaves it false.
            foreach (float value in iTweenpartialMetrics)
            {
                if (value != _routePartialPaths[n])
                {
                    itweendPartialsMatch = false;
                    break;
                }else
                {
                    itweendPartialsMatch = true;
                    n += 1;
                    continue;
                }
            }

            List<bool> results = new List<bool>() { PartialPercentagesSum, itweendPartialsMatch, rpPathsSum, partialsAreCorrect, monotonicDistances };
            return !results.Contains(false);
        }

        public void OnRouteClosed()
        {
            // floorPath must exist before the lengths below are computed, because they are
            // measured on it.
            if (isRouteSetFromSerialized)
            {
                floorPath = new Vector3[routeData.floorPoints.Count()];
                floorPath = routeData.floorPoints.ToArray();
            }
            else
            {
                // The array is sized to the line path, and SetFloorPath then replaces it with the
                // grounded points.
                floorPath = new Vector3[RoutesCreatorUtilities.getPathPoints(routeData.LineRendererPath).Length];
                SetFloorPath();
            }

            // With fewer than two nodes, only floorPath is set; the lengths, tables and isClosed
            // stay as they were.
            if (routeData.nodes.NodeCount < 2)
            {
                return;
            }

            _pathLength = RoutesCreatorUtilities.PathLength(floorPath);
            _pathStraightRouteLenght = RoutesCreatorUtilities.PathStraightRouteLength(routeData.ControlPath);

            // Inserted nodes lie on the curved floor path, so with insertions the segment tables
            // are measured along floorPath. Otherwise they come from the control points alone.
            _nodesInserted = routeData.nodes.NodesInserted();
            _routePartialPaths = _nodesInserted ? RoutesCreatorUtilities.PathPartialLengths(routeData.ControlPath, floorPath) : RoutesCreatorUtilities.PathPartialLengths(routeData.ControlPath);
            _routePartialPercents = _nodesInserted ? RoutesCreatorUtilities.PathPartialPercents(routeData.ControlPath, floorPath) : RoutesCreatorUtilities.PathPartialPercents(routeData.ControlPath);

            // Editor only: node UI is placed first, then the route line and its collider are
            // rebuilt, and node sprites are updated last.
            if (simMode.IsTrainingManagerMode())
            {
                routeData.nodes.ForEach(node => node.SetNodeUITransform());
                RouteLineRendererSet();
                routeData.nodes.ForEach(node => node.SetNodeSprites());
            }

            isClosed = true;
        }

        /// <summary>
        /// First throws when no option has that prefab name, and the catch turns that case into
        /// false.
        /// </summary>
        bool IsLogSimType(string name)
        {
            try
            {
                var option = _settings.characterOptions.First(option => option.Value.Item1 == name);
                return option.Value.Item2 == AssetType.logsimVehicle;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Works in two asynchronous stages: GetEntity loads the asset and NetCreate spawns it. The
        /// callback puts the spawn at node 0, applies the simulation template unless the prefab is
        /// a logsim type, replaces the current character and calls onSpawned. The try block catches
        /// only exceptions that occur while the requests are made, plus any raised in callbacks
        /// that run synchronously.
        /// </summary>
        public void InstantiateByName(string name, Action onSpawned = null)
        {
            try
            {
                _goCreationService.GetEntity(name, (loadedObject) =>
                {
                    _goCreationService.NetCreate(loadedObject, (spawned) =>
                    {
                        var t = spawned.name;
                        spawned.transform.position = routeData.nodes[0].NodePos;
                        if (!IsLogSimType(name))
                        {
                            CreatorTemplates.Instantiate(spawned, Mode.Simulation);
                        }                      
                        // The previous character is destroyed only once its replacement exists.
                        if (ObjectUtil.IsNotNull(character)) Object.DestroyImmediate(character.gameObject);
                        character = new FreeRouteCharacter(spawned.transform, _settings, coroutineService);
                        onSpawned?.Invoke();
                    });
                });
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to instantantiate free route's character! You probably need to assign asset bundle to prefab: " + name);
                Debug.LogError(e.ToString());
            }
        }

        /// <summary>
        /// EditionStatus must be set first, because CreateFreeRouteNode returns early otherwise.
        /// The route id is a hash of a new GUID, and the first node is placed at initPos.
        /// </summary>
        public void InitCreatedFromFactoryFreeRoute(Vector3 initPos)
        {
            EditionStatus = true;
            var id = Guid.NewGuid().GetHashCode();
            var name = _frManager.GenerateName();
            routeData = new TMFreeRouteData(initPos, id, _settings.routeDefaultSettings, name);
            CreateFreeRouteNode(initPos);

            // Picks the prefab of the first option whose type equals the default entity type, so
            // at least one such option must exist.
            var entityPrefab =
                _settings.characterOptions.FirstOrDefault(entity => entity.Value.Item2 == _settings.routeDefaultSettings.FreeRouteEntityType)
                    .Value.Item1;

            routeData.prefab = entityPrefab;
            InstantiateByName(entityPrefab);

            // Selects node 0 in the editor manager right away; the character spawn requested above
            // may still be pending.
            _frManager._selectedNode = routeData.nodes[0];
            Initialize();
        }

        /// <summary>
        /// The node id is the current node count, so nodes appended here are numbered 0, 1, 2 and
        /// so on in order.
        /// </summary>
        public void CreateFreeRouteNode(Vector3 pos)
        {
            if (!EditionStatus) return;

            var id = routeData.nodes.NodeCount;
            var guid = routeData.id;

            var node = _nodeFactory.Create(pos, id, guid);
            node.transform.position = pos;
            node.NodePos = pos;
            node.name = string.Format("tmFreeRouteNode_{0}_fromRoute_{1}", id, guid);

            routeData.nodes.Add(node);

            // Once the second node exists, the first segment's direction is defined and the
            // character can be placed.
            if (routeData.nodes.NodeCount == 2) SetCharacterInitPosAndRot();
        }

        /// <summary>
        /// Rebuilds a node from serialized settings. The factory gets nodeId, while the name uses
        /// the serialized Id and the same tmFreeRouteNode_ or InsertedNode_ pattern that
        /// NodeIdsReset applies.
        /// </summary>
        public void InitializeFreeRouteNode(Vector3 pos, int nodeId, int routeId, FreeRouteNode.Settings serializedNode)
        {
            if (!EditionStatus) return;

            var node = _nodeFactory.Create(pos, nodeId, routeId);
            node.transform.position = pos;
            node.name = serializedNode.IsPartOfLineRenderPath ? string.Format("tmFreeRouteNode_{0}_fromRoute_{1}", serializedNode.Id, routeData.id) : string.Format("InsertedNode_{0}_fromRoute_{1}", serializedNode.Id, routeData.id);
            node.GetSettings = serializedNode;

            routeData.nodes.Add(node);
        }

        /// <summary>
        /// Draws the raw line renderer path in blue and the grounded floor path in green.
        /// </summary>
        public void OnDrawGizmos()
        {
            if (ObjectUtil.IsNotNull(routeData.ControlPath))
            {
                RoutesCreatorUtilities.DrawPath(routeData.LineRendererPath, Color.blue);
            }
            if (ObjectUtil.IsNotNull(floorPath) && floorPath.Length != 0)
            {
                RoutesCreatorUtilities.DrawPath(floorPath, Color.green);
            }
        }

        /// <summary>
        /// An active extra that is decelerating is hidden once it has stopped while playback is
        /// off; otherwise it keeps updating. An extra that is not decelerating keeps moving only
        /// while it is behind the main character's pathPosition, and is hidden once it catches up.
        /// The last index is flagged so that hiding it ends the extras' update phase.
        /// </summary>
        public void ExtraCharsOnrouteStopUpdate()
        {
            for (int i = 0; i < extraChars.Length; i++)
            {
                bool isLast = i == extraChars.Length - 1; 
                if (extraChars[i].gameObject.activeInHierarchy)
                {
                    if (extraChars[i].isDecelerating)
                    {
                        if (extraChars[i].isStopped && !_isPlaying)
                        {
                            SetCharacterVisible(false, extraChars[i], isLast);
                        }
                        else
                        {
                            CharacterUpdate(extraChars[i]);
                        }
                        continue;
                    }
                    if (extraChars[i].pathPosition < character.pathPosition)
                    {
                        CharacterUpdate(extraChars[i]);
                    }
                    else
                    {
                        SetCharacterVisible(false, extraChars[i], isLast);
                    }

                }
            }
        }

        public void Update()
        {
            CharacterUpdate(character);
            // When extraChars is null, the lifted comparison i < null is false, so the loop is
            // skipped.
            for (int i = 0; i < extraChars?.Length; i++)
            {
                if (extraChars[i].gameObject.activeInHierarchy)
                {
                    CharacterUpdate(extraChars[i]);
                }
            }
        }

        #region Serialization
        public void ReadXml(XmlReader reader)
        {
            // Consumes the wrapper element that the caller opened, deserializes the FreeRouteData
            // child, then consumes the wrapper's end.
            reader.ReadStartElement();

            // This root name must match the one WriteXml uses, or deserialization will not find
            // the element.
            XmlRootAttribute XmlRoot = new XmlRootAttribute("FreeRouteData");
            XmlSerializer ser = new XmlSerializer(typeof(TMFreeRouteData), XmlRoot);

            routeData = (TMFreeRouteData)ser.Deserialize(reader);
            reader.ReadEndElement();

        }
        /// <summary>
        /// Writes only the FreeRouteData element, because the enclosing element of an
        /// IXmlSerializable is written by its caller.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlRootAttribute XmlRoot = new XmlRootAttribute("FreeRouteData");
            XmlSerializer ser = new XmlSerializer(typeof(TMFreeRouteData), XmlRoot);

            ser.Serialize(writer, routeData);
        }

        public XmlSchema GetSchema() => null;
        #endregion

        /// <summary>
        /// Hiding, resetting and showing gives the main character a fresh start at node 0. With
        /// extra entities, one delayed activation is scheduled per needed extra.
        /// </summary>
        public void Play() 
        {
            SetCharacterVisible(false);
            ResetRoute();
            SetCharacterVisible(isCharacterVisible);
            float extraCharsDelay = 0;

            if (routeData.extraEntities)
            {
                int numOfExtraEntities = NumOfExtraEntitiesNeeded();
                int[] options = { -1, 1 };

                // Cancels activations left over from an earlier run so they cannot fire during
                // this one.
                coroutineService.StopAllCoroutines(this);

                for (int i = 0; i < numOfExtraEntities; i++)
                {
                    // A random offset of up to extraEntitySecRandomizePercentage of the spacing,
                    // in either direction. With spacing 4 and 25%, extra 0 starts between 3 and 5
                    // seconds and extra 1 between 7 and 9.
                    float randomizeOption = routeData.extraEntitySeconds * (float)options[UnityEngine.Random.Range(0, 2)]
                        * ((float)UnityEngine.Random.Range(0, 101) / 100)
                        * (routeData.extraEntitySecRandomizePercentage / 100f);

                    extraCharsDelay = routeData.extraEntitySeconds * (i + 1) + randomizeOption;

                    // Indexes extraChars by the freshly computed count, so the array must already
                    // hold at least that many spawned characters.
                    coroutineService.StartCoroutine(this, DelayedActivate(extraCharsDelay, extraChars[i]));
                }

            }
            IsPlaying = true;
            extraCharsNeedUpdate = extraChars != null && extraChars.Count() > 0;
            _hasRouteBeenPlayed = true;
        }

        /// <summary>
        /// Spawns one extra per needed slot, choosing a random name when extraEntityRandomize is
        /// set and the route prefab otherwise. extraChars must already be allocated, and each spawn
        /// lands in the first null slot, so slots fill in completion order rather than request
        /// order.
        /// </summary>
        public void ExtraCharactersInstiate(Action<FreeRouteCharacter, FreeRouteController> onSimModeSpawn = null)
        {

            int numOfExtraEntities = NumOfExtraEntitiesNeeded();

            for (int i = 0; i < numOfExtraEntities; i++)
            {
                // Non-vehicles pass list value 0; GetRandomEntityName ignores the list for them
                // anyway, because it checks whether the main character is a vehicle.
                string name = routeData.extraEntityRandomize ? GetRandomEntityName(character.type, (RandomVehicleList)(character.isVehicle ? (int)routeData.extraEntitiesRandomizeList : 0)) : routeData.prefab;

                try
                {
                    _goCreationService.GetEntity(name, (loadedObject) =>
                    {
                        _goCreationService.NetCreate(loadedObject, (spawned) =>
                        {
                            if (GetTypeByName(name) != AssetType.logsimVehicle)
                            {
                                CreatorTemplates.Instantiate(spawned, Mode.Simulation);
                            }         

                            var extraCharIndex = Array.FindIndex(extraChars, el => el == null);
                            var extraChar = new FreeRouteCharacter(spawned.transform, _settings, coroutineService);
                            extraChars[extraCharIndex] = extraChar;
                            onSimModeSpawn?.Invoke(extraChar, this);

                            // The physics layer depends on the Product_Root configuration value:
                            // T_UserVehicle on a case-insensitive match, P_Traffic otherwise.
                            bool isLogsim = Configuration.GetValue("Product_Root").Equals("LOGSIM", StringComparison.InvariantCultureIgnoreCase);
                            extraChar.gameObject.layer = isLogsim ? LayerMask.NameToLayer("T_UserVehicle") : LayerMask.NameToLayer("P_Traffic");

                            // Each extra is placed at the route start and hidden until
                            // DelayedActivate shows it.
                            SetCharacterInitPosAndRot(extraChar);
                            SetCharacterVisible(false, extraChar);
                        });
                    });
        
                }
                catch (Exception e)
                {
                    Debug.LogError("Unable to instantantiate free route's character! You probably need to assign asset bundle to prefab: " + name);
                    Debug.LogError(e.ToString());
                }
            }
        }

        /// <summary>
        /// Every slot must be filled, because each element's gameObject is dereferenced.
        /// </summary>
        public void DestroyExtraEntities()
        {
            for (int i = 0; i < extraChars.Length; i++)
            {
                Object.Destroy(extraChars[i].gameObject);

                extraChars[i] = null;
            }
            extraChars = null;
        }

        /// <summary>
        /// Estimates the total route time segment by segment, then returns floor(time /
        /// extraEntitySeconds), or 0 when the spacing is 0. It uses _routePartialPaths, so
        /// OnRouteClosed must have run first. For example, a total of 30 with spacing 4 gives 7
        /// extras.
        /// </summary>
        public int NumOfExtraEntitiesNeeded()
        {
            float routeTime = 0f;

            float nodeSpeed = routeData.initialSpeed;

            var finalSpeed = 0f;
            for (int i = 0; i < routeData.nodes.NodeCount - 1; i++)
            {
                var node = routeData.nodes[i];
                var distanceBetweenNodes = _routePartialPaths[i];

                float timeForNode;

                if (!node.ForceVehicleSpeed)
                {
                    if (node.AccelerationInms2 != 0)
                    {
                        // Uses v² = v0² + 2ad for uniformly accelerated motion, then t = (v - v0)
                        // / a. For example, v0 5, a 1 and d 12 give v 7 and t 2.
                        finalSpeed = Mathf.Sqrt(Mathf.Pow(nodeSpeed, 2) + 2f * node.AccelerationInms2 * distanceBetweenNodes);

                        timeForNode = (finalSpeed - nodeSpeed) / node.AccelerationInms2;

                        routeTime += timeForNode;

                        nodeSpeed = finalSpeed;
                    }
                    else
                    {
                        // A first segment with zero initial speed and no acceleration takes node
                        // 0's forcedSpeed for its time.
                        if (i == 0 && routeData.initialSpeed == 0) nodeSpeed = routeData.nodes[0].forcedSpeed;
                        timeForNode = distanceBetweenNodes / nodeSpeed;
                        routeTime += timeForNode;
                    }
                }
                else
                {
                    // A forced node covers its segment at exactly forcedSpeed, and that speed
                    // carries into the next segment.
                    nodeSpeed = node.forcedSpeed;

                    timeForNode = distanceBetweenNodes / nodeSpeed;
                    nodeSpeed = routeData.nodes[i].forcedSpeed;
                    routeTime += timeForNode;
                }
            }

            if (routeData.extraEntitySeconds != 0)
                return (int)Math.Floor((double)(routeTime / routeData.extraEntitySeconds));
            else
                return 0;
        }

        /// <summary>
        /// The order matters: coroutines and playback stop first, old extras are destroyed, and a
        /// fresh all-null array is allocated before spawning, because spawn callbacks fill null
        /// slots.
        /// </summary>
        public void SetExtraEntitiesForTMModePlayRoute()
        {
            coroutineService.StopAllCoroutines(this);

            Stop();
            extraCharsNeedUpdate = false;

            if (extraChars != null) DestroyExtraEntities();
            extraChars = new FreeRouteCharacter[NumOfExtraEntitiesNeeded()];

            ExtraCharactersInstiate();

        }

        public void Stop(FreeRouteCharacter characterArg = null)
        {
            FreeRouteCharacter character = characterArg == null ? this.character : characterArg;
            // pathPosition is exactly 1 only after CharacterUpdate has clamped a non-looping route
            // at its end, so a vehicle takes the last node's lights there.
            if (character.isVehicle && character.pathPosition == 1)
            {
                character.lights = routeData.nodes[routeData.nodes.NodeCount - 1].Lights;
                character.lightsOption = (LightsOption)routeData.nodes[routeData.nodes.NodeCount - 1].BlinkerLights;
            }

            character.StopAnimation();

            if ((!(character is null)))
                character.StopAnimation();

            // The character is hidden only once every extra has spawned, and then only while
            // playing or in runtime mode.
            if ((extraChars != null) && !extraChars.Contains(null))
            {
                if (_isPlaying || !simMode.IsTrainingManagerMode())
                    SetCharacterVisible(false, character);
            }

            // Clears the route-wide playing flag whichever character was passed. Extras keep
            // moving afterwards only through extraCharsNeedUpdate.
            _isPlaying = false;
        }

        public void Resume()
        {
            _isPlaying = true;
            // Extras resume only when every slot has spawned.
            if (extraChars != null && !extraChars.Contains(null)) extraCharsNeedUpdate = true;
        }

        public void ResetRoute()
        {
            ResetCharacter(this.character);

            if (ObjectUtil.IsNotNull(extraChars) && extraChars.Length != 0)
            {
                // Only active extras are reset, and they are deactivated until DelayedActivate
                // brings them back.
                extraChars.ToList().ForEach(character =>
                {
                    if (character.gameObject.activeInHierarchy)
                    {
                        ResetCharacter(character);
                        character.gameObject.SetActive(false);
                    }
                });
            }
            _currentNode = 0;
        }

        /// <summary>
        /// Sets each node's Id to its list position. DeleteNode and InsertNodeInPoint treat Id as a
        /// list index, so this must run after every insertion or removal.
        /// </summary>
        public void NodeIdsReset()
        {
            for (int i = 0; i < routeData.nodes.NodeCount; i++)
            {
                routeData.nodes[i].Id = i;
                routeData.nodes[i].gameObject.name = routeData.nodes[i].IsPartOfLineRenderPath ? string.Format("tmFreeRouteNode_{0}_fromRoute_{1}", i, routeData.id) : string.Format("InsertedNode_{0}_fromRoute_{1}", i, routeData.id);
            }
        }

        /// <summary>
        /// Removing the first node makes the second one active, and removing an active node makes
        /// the next one active, when there is a next one.
        /// </summary>
        public void DeleteNode(FreeRouteNode node)
        {
            if (node.IsTheFirst())
            {
                // Finds the node with Id 1, which relies on ids matching list positions.
                var secNode = routeData.nodes.Find(nodeElement => nodeElement.Id == 1);
                secNode.IsPasiveNode = false;
            }
            if (!node.IsPasiveNode && node.Id + 1 < routeData.nodes.NodeCount) routeData.nodes[node.Id + 1].IsPasiveNode = false;
            routeData.nodes.Remove(node);
            NodeIdsReset();
        }

        public void SetRouteName(string name)
        {
            routeData.name = name;
            routeData.nodes.SetDirty();
        }

        /// <summary>
        /// The SmartFreeRoute component is added inside the spawn callback, because the new
        /// character exists only then. The repositioning that follows the request applies to
        /// whichever character is assigned at that moment.
        /// </summary>
        public void SetEntity(string entity)
        {
            routeData.prefab = entity;

            Action spawnSmartScript = () =>
            {
                // Adds SmartFreeRoute at most once per object and only in simulation mode. It is
                // instantiated through the container so its injections resolve.
                bool addSmartScript = ObjectUtil.IsNull(character.gameObject.GetComponent<SmartFreeRoute>());
                bool isSimulationMode = simMode.IsSimulationMode();

                if (addSmartScript && isSimulationMode)
                {
                    _container.InstantiateComponent<SmartFreeRoute>(character.gameObject).ParentObject = character.gameObject;
                }

                routeData.nodes.SetDirty();
            };
            InstantiateByName(entity, spawnSmartScript);
            if (routeData.nodes.NodeCount >= 2) SetCharacterInitPosAndRot();
        }

        /// <summary>
        /// Each setter here writes one node property by list index and then calls SetDirty on the
        /// node collection.
        /// </summary>
        public void SetLights(int node, bool value)
        {
            routeData.nodes[node].Lights = value;
            routeData.nodes.SetDirty();
        }

        public void SetBackwardsLights(int node, bool value)
        {
            routeData.nodes[node].BacwardsLights = value;
            routeData.nodes.SetDirty();
        }

        /// <summary>
        /// CharacterUpdate and Stop cast this value to LightsOption when applying it to a vehicle.
        /// </summary>
        public void SetBlinkerLights(int node, int value)
        {
            routeData.nodes[node].BlinkerLights = value;
            routeData.nodes.SetDirty();
        }

        public void SetBackwards(int node, bool value)
        {
            routeData.nodes[node].Backwards = value;
            routeData.nodes.SetDirty();
        }

        /// <summary>
        /// A forced node uses forcedSpeed directly, skipping its acceleration, braking and max
        /// speed clamp.
        /// </summary>
        public void SetForceSpeedBool(int node, bool value)
        {
            routeData.nodes[node].ForceVehicleSpeed = value;
            routeData.nodes.SetDirty();
        }

        public void SetForcedSpeed(int node, float value)
        {
            routeData.nodes[node].forcedSpeed = value;
            routeData.nodes.SetDirty();
        }

        public void SetMaxSpeed(int node, float value)
        {
            routeData.nodes[node].MaxSpeed = value;
            routeData.nodes.SetDirty();
        }

        public void SetAcceleration(int node, float value)
        {
            routeData.nodes[node].AccelerationInms2 = value;
            routeData.nodes.SetDirty();
        }

        /// <summary>
        /// Multiplied by -1 and added to the node's acceleration. Any value above zero also turns a
        /// vehicle's braking lights on.
        /// </summary>
        public void SetBrakeIntensity(int node, float value)
        {
            routeData.nodes[node].BrakeIntensity = value;
            routeData.nodes.SetDirty();
        }

        public void SetPassive(int node, bool value)
        {
            routeData.nodes[node].IsPasiveNode = value;
            routeData.nodes.SetDirty();
        }

        /// <summary>
        /// In editor mode, visibility is just SetActive. In runtime mode, showing a character that
        /// sits at the path start resets it when playback is off or extras are running, and
        /// detaches it from any parent.
        /// </summary>
        public void SetCharacterVisible(bool visible, FreeRouteCharacter character = null, bool isLastExtraChar = false)
        {
            character = character == null ? this.character : character;
            bool isTrainingManagerMode = simMode.IsTrainingManagerMode();

            if (!isTrainingManagerMode)
            {
                if (visible)
                {
                    if (character.pathPosition == 0)
                    {
                        if (!_isPlaying || extraCharsNeedUpdate)
                        {
                            ResetCharacter(character);
                        }
                    }

                    if (ObjectUtil.IsNotNull(character.transform.parent))
                    {
                        character.transform.parent = null;
                    }
                }
                else
                {
                    // Hiding hands the transform to the runtime manager's disabled entities pool.
                    _frRuntimeManager.AddToDisabledEntitiesPool(character.transform);

                    // Hiding the last extra ends the extras' update phase and clears every extra's
                    // decelerating and stopped flags.
                    if (isLastExtraChar)
                    {
                        extraCharsNeedUpdate = false;
                        extraChars.ToList().ForEach(extraChar =>
                        {
                            extraChar.isDecelerating = false;
                            extraChar.isStopped = false;
                        });
                    }
                }
            }
            else
            {
                character.gameObject.SetActive(visible);
            }
        }

        /// <summary>
        /// Spawns an arrow over the character, records its net id against the character's net id,
        /// and syncs the hierarchy when exactly two players are connected. Turning it off removes
        /// that mapping and destroys the arrow. _isChased becomes true only when the spawn callback
        /// runs.
        /// </summary>
        public void SetChasedGizmosActive(bool gizmosActive)
        {
            if (gizmosActive && !_isChased)
            {
                try
                {
                    _goCreationService.NetCreate(_settings.chaseArrowIndication, (spawned) =>
                    {
                        _chaseArrow = spawned.GetComponent<ChasedFreeRouteArrow>();
                        _chaseArrow.netId = spawned.GetComponent<UnityEngine.Networking.NetworkIdentity>().netId;
                        _chaseArrow.transform.SetParent(character.transform);

                        // Half the arrow's height plus half the character's height above the
                        // character's bounds centre puts the arrow on top. For example, extents
                        // 0.5 and 1.2 place it 1.7 above the centre.
                        float arrowOffset = _chaseArrow.GetComponentInChildren<MeshRenderer>().bounds.extents.y + character.Bounds.extents.y;
                        Vector3 chillArrowPos = character.Bounds.center + new Vector3(0, arrowOffset, 0);                

                        _chaseArrow.Initialize(_arrowAnimSettings, chillArrowPos);
                        _isChased = true;
                        _frRuntimeManager.netIdsSync[_chaseArrow.netId] = character.netId;

                        if(UnityEngine.Networking.NetworkManager.singleton.numPlayers == 2)
                        {
                            _frRuntimeManager.SyncSpecificArrowHierarchyOnSpawn(_chaseArrow.netId, character.netId);
                        }
                    });
                }
                catch (Exception e)
                {
                    Debug.LogError("Unable to instantantiate arrow! You probably need to assign asset bundle to prefab: " + _chaseArrow.name);
                    Debug.LogError(e.ToString());
                }
            }
            else if (!gizmosActive)
            {
                _isChased = false;
                if (_chaseArrow)
                {
                    _frRuntimeManager.netIdsSync.Remove(_chaseArrow.netId);
                    Object.Destroy(_chaseArrow.gameObject);
                }
            }
        }

        public void Kill()
        {
            // Requires the SmartFreeRoute component that SetEntity adds in simulation mode.
            character.gameObject.GetComponent<SmartFreeRoute>().FinishThread();
        }

        /// <summary>
        /// Keeps one line renderer per route id in the editor manager's dictionary and creates it
        /// on first use. The floor path is baked into _mesh from the manager's camera and assigned
        /// to the collider, so physics raycasts can hit the drawn route.
        /// </summary>
        public void RouteLineRendererSet()
        {
            bool initCreate = !_frManager._lineRenderers.ContainsKey(routeData.id); 
            if (initCreate)
            {
                _frManager._lineRenderers[routeData.id] = _lineRenderFactory.Create();
                _frManager._lineRenderers[routeData.id].gameObject.name += "_Route_" + routeData.id;
            }

            LineRenderer lineRend = _frManager._lineRenderers[routeData.id]._unityEngineLineRender;
            lineRend.startWidth = 1;
            lineRend.endWidth = 1;
            MeshCollider meshCollider = _frManager._lineRenderers[routeData.id]._meshCollider;
            lineRend.positionCount = floorPath.Length;
            lineRend.SetPositions(floorPath);
            
            lineRend.BakeMesh(_mesh, _frManager._cam, false);
            meshCollider.sharedMesh = _mesh;
        }

        Vector3 GetNearestPathPoint(Vector3 rayCastHitPoint)
        {
            // Squared distances are enough to compare. Duplicate floor points share a single
            // dictionary key.
            Dictionary<Vector3, float> distancesToPoint = new Dictionary<Vector3, float>();
            floorPath.ToList().ForEach(point =>
            {
                distancesToPoint[point] = Vector3.SqrMagnitude(point - rayCastHitPoint);
            });

            // Keeps the entry with the smallest distance. Aggregate throws when floorPath is
            // empty.
            var nearestPoint = distancesToPoint.Aggregate((l, r) => l.Value < r.Value ? l : r).Key;

            return nearestPoint;
        }

        /// <summary>
        /// Returns the indices of the two nodes whose segment contains the clicked spot, or (-1,
        /// -1). For example, percents [0.25, 0.5, 0.25] give intervals [0.25, 0.75, 1]; a point at
        /// 0.4 returns (1, 2) and one at 0.1 returns (0, 1).
        /// </summary>
        Tuple<int, int> GetNeighborNodeIndexes(Vector3 clickedPoint)
        {
            Vector3 nearestPoint = GetNearestPathPoint(clickedPoint);

            // A click nearest to an existing control point yields no neighbours, so no node is
            // stacked on top of another.
            if (routeData.ControlPath.Select(element => element.position).Contains(nearestPoint)) return new Tuple<int, int>(-1, -1);

            float percentage = RoutesCreatorUtilities.getPathPointPercent(floorPath, nearestPoint);

            float accumulator = 0;
            List<float> intervals = new List<float>();
            foreach (var percent in _routePartialPercents.ToList())
            {
                accumulator += percent;
                intervals.Add(accumulator);
            }

            //nextIndex is the actual indice of both the first node and the second node in routeData.nodes list
            //fromIndex = nextIndex -1
            //toIndex = nextIndex
            int nextIndex = -1;
            int toIndex = -1;
            if (percentage > 0 & percentage < intervals.ElementAt(0))
            {
                nextIndex = 1;
                toIndex = 2;
            }
            else
            {
                for (int i = 0; i < intervals.Count() - 1; i++)
                {
                    if (intervals.ElementAt(i) < percentage && percentage < intervals.ElementAt(i + 1))
                    {
                        nextIndex = i + 2;
                        toIndex = i + 3;
                        break;
                    }
                }
            }

            // A percentage that lands exactly on a boundary, or at 0, matches neither branch and
            // ends here.
            if (nextIndex == -1 || toIndex == -1)
            {
                Debug.LogError("Neighbor index find in path error");
                return new Tuple<int, int>(-1, -1);
            }

            return new Tuple<int, int>(nextIndex - 1, toIndex - 1);
        }

        /// <summary>
        /// Reports the nearest floor point's percent measured along the control path, logged
        /// through LogError.
        /// </summary>
        public void DebugLogNearestPointAndPercentage(Vector3 point)
        {
            Vector3 nearestPoint = GetNearestPathPoint(point);
            float percentage = RoutesCreatorUtilities.getPathPointPercent(routeData.ControlPath, nearestPoint);
            Debug.LogError(percentage.ToString());
        }

        /// <summary>
        /// The new node sits at the nearest floor point and is inserted at the later neighbour's
        /// index. It is passive, copies the settings of the node before it, and is named
        /// InsertedNode_ after NodeIdsReset.
        /// </summary>
        public void InsertNodeInPoint(Vector3 clickedPoint)
        {
            if (!EditionStatus) return;

            var neighborNodes = GetNeighborNodeIndexes(clickedPoint);
            if (!neighborNodes.Equals(new Tuple<int, int>(-1, -1)))
            {
                var id = neighborNodes.Item2;
                var guid = routeData.id;
                var pos = GetNearestPathPoint(clickedPoint);

                var node = _nodeFactory.Create(pos, id, guid);
                node.transform.position = pos;
                node.IsPasiveNode = true;

                // Checked before the insertion, so the character is re-placed only when the route
                // had exactly two nodes.
                if (routeData.nodes.NodeCount == 2) SetCharacterInitPosAndRot();

                node.Clone(routeData.nodes[node.Id - 1], pos);
                node.IsPartOfLineRenderPath = false;
                routeData.nodes.Insert(neighborNodes.Item2, node);
                NodeIdsReset();
            }
        }

        /// <summary>
        /// Grounds each line renderer point with a downward ray from 1 above and length 32. After a
        /// miss, the start height and ray length both double until a hit, until the height reaches
        /// the length, or until the length reaches 1000 or more. The enlarged values stay in effect
        /// for the remaining points.
        /// </summary>
        void SetFloorPath()
        {
            Vector3[] lineRendPos = RoutesCreatorUtilities.getPathPoints(routeData.LineRendererPath);

            List<float> respVects = new List<float>();
            List<Vector3> newPath = new List<Vector3>();

            int resp = 1;
            RaycastHit hit;
            Vector3 floor = Vector3.zero;
            _rayLength = 32;

            // Disabled terrain colliders are switched on for the raycasts and switched back off
            // afterwards, so terrain counts as ground.
            var terrainColliders = Resources.FindObjectsOfTypeAll(typeof(TerrainCollider)) as Collider[];
            var disabledTerrainColliders = new List<Collider>();
            foreach (var terrainCollider in terrainColliders)
            {
                if (!terrainCollider.enabled)
                {
                    terrainCollider.enabled = true;
                    disabledTerrainColliders.Add(terrainCollider);
                }
            }

            foreach (Vector3 node in lineRendPos)
            {
                bool rayCastHit = false;

                if(Physics.Raycast(node + Vector3.up * resp, -Vector3.up, out hit, _rayLength, _groundLayerMask))
                {
                    floor = hit.point;
                    rayCastHit = true;
                }

                if (!rayCastHit)
                {
                    do
                    {
                        resp *= 2;
                        _rayLength *= 2;
                        rayCastHit = Physics.Raycast(node + Vector3.up * resp, -Vector3.up, out hit, _rayLength, _groundLayerMask);

                    } while (!rayCastHit && (resp < _rayLength && _rayLength < 1000));

                    // A point that cannot be grounded logs an error and returns without updating
                    // routeData.floorPoints or floorPath.
                    if (!rayCastHit)
                    {
                        Debug.LogError(string.Format("Raycast did not hit for point {0}", node));
                        return;
                    }
                    else
                    {
                        floor = hit.point;
                    }
                }

                var shit = Vector3.SqrMagnitude(node - floor); 

                respVects.Add(shit);
                newPath.Add(floor);
            }

            // Storing the grounded points in routeData lets a reloaded route skip raycasting
            // through the serialized branch of OnRouteClosed.
            routeData.floorPoints = newPath;
            floorPath = newPath.ToArray();

            disabledTerrainColliders.ForEach(col => col.enabled = false);
        }

        AssetType GetTypeByName(string name)
        {
            // Takes the asset type of the first option whose prefab name matches.
            AssetType entity = _settings.characterOptions.FirstOrDefault(option => option.Value.Item1 == name).Value.Item2;

            if (ObjectUtil.IsNull(entity))
            {
                Debug.LogError("Could not obtain character type for prefab: " + name);
            }

            return entity;
        }

        /// <summary>
        /// Runs the same hide, reset and show sequence as Play, so the extra starts fresh at node 0
        /// once its delay has elapsed.
        /// </summary>
        private IEnumerator<float> DelayedActivate(float delay, FreeRouteCharacter character)
        {
            yield return CoroutineUtils.WaitForSeconds(delay);
            SetCharacterVisible(false, character);
            ResetCharacter(character);
            SetCharacterVisible(isCharacterVisible, character);
        }

        /// <summary>
        /// Picks a random id from the chosen list, defaulting to cars, and returns its bundle asset
        /// name with _TM appended. The chosen list must not be empty.
        /// </summary>
        private string GetRandomEntityNameByType(RandomVehicleList randomizationList)
        {
            List<VehicleFactory.TrafficVehicleInfo.Id> entitiesList;
            switch (randomizationList)
            {
                case RandomVehicleList.trucksAndCars:
                    entitiesList = _settings.trucksAndCars;
                    break;
                case RandomVehicleList.trucks:
                    entitiesList = _settings.trucks;
                    break;
                default:
                    entitiesList = _settings.cars;
                    break;
            }

            var size = entitiesList.Count;
            var index = UnityEngine.Random.Range(0, size);
            var randomId = entitiesList[index];
            var name = _settings.vehicleEntities.trafficVehicles.FirstOrDefault(el => el.Id == randomId).Model3DPrefab.assetNameInBundle;

            return name + "_TM";
        }

        public string GetRandomEntityNameByType(AssetType type)
        {
            // Picks a random option of the given type, skipping the two prefab names excluded
            // here.
            var keyValuePairs = _settings.characterOptions.Values.Where(tuple => tuple.Item2 == type && tuple.Item1 != "NPC_Cyclist_Exclusive_PF" && tuple.Item1 != "NPC_Scooter_PF")
                .ToList();
            var size = keyValuePairs.Count;
            var index = UnityEngine.Random.Range(0, size);
            return keyValuePairs[index].Item1;
        }

        /// <summary>
        /// Whether the main character is a vehicle decides which picker runs; the type argument
        /// alone does not.
        /// </summary>
        public string GetRandomEntityName(AssetType type, RandomVehicleList randomizationList = RandomVehicleList.trucksAndCars)
        {
            if (!character.isVehicle)
            {
                return GetRandomEntityNameByType(type);
            }
            return GetRandomEntityNameByType(randomizationList);
        }

        Vector3 GetPointOnPath(Transform[] path, float percent)
        {
            return RoutesCreatorUtilities.PointOnPath(path, percent);
        }

        /// <summary>
        /// Inclusive prefix sum. For example, [0.2, 0.3, 0.5] with node 1 gives 0.5.
        /// </summary>
        float SumOfElementsUntilSelfNodeIncluded(float[] array, int node)
        {
            float sum = 0;

            for (int i = 0; i <= node; i++)
            {
                sum += array[i];
            }
            return sum;
        }

        /// <summary>
        /// Returns the first index whose cumulative percent is at least pathPos. For example, with
        /// [0.2, 0.3, 0.5], 0.4 gives 1 and 0 gives 0.
        /// </summary>
        int GetCurrentNode(float pathPos)
        {
            int currentNode = 0;

            for (; pathPos > SumOfElementsUntilSelfNodeIncluded(_routePartialPercents, currentNode); currentNode++) ;

            return currentNode;
        }

        /// <summary>
        /// Zeroes motion, moves the character to node 0 (respawning it over the network at runtime
        /// when visible) and sets the start speed. The character faces _initDir, or its reverse
        /// when node 0 runs backwards. Path counters, vehicle orientation state and the stop flags
        /// are all cleared.
        /// </summary>
        private void ResetCharacter(FreeRouteCharacter character)
        {
            character.speed = Vector3.zero;
            character.accel = Vector3.zero;

            character.transform.position = routeData.nodes[0].NodePos; //> Assigned just in case 

            if (!simMode.IsTrainingManagerMode() && isCharacterVisible)
                character.transformSync.Respawn(routeData.nodes[0].NodePos, character.transform.rotation, 0);

            // Node 0's forced speed takes priority over the route's initial speed.
            character.speed = routeData.nodes[0].ForceVehicleSpeed ? character.transform.forward * routeData.nodes[0].forcedSpeed : character.transform.forward * routeData.initialSpeed;
            int factor = routeData.nodes[0].Backwards ? -1 : 1;
            character.transform.rotation = Quaternion.LookRotation(factor * _initDir);

            character.distanceTraveled = 0f;
            character.pathPosition = 0f;
            character.firstLookAt = false;
            if (character.isVehicle)
            {
                character.lastYRot = character.transform.rotation.eulerAngles.y;
                character.accumPitch = 0;
                character.prevHorizForward = character.transform.forward;
                character.prevHorizForward.y = 0;
                character.WheelsDirReset();
            }

            character.isDecelerating = false;
            character.isStopped = false;
        }

        private void UpdateMovement(FreeRouteCharacter character)
        {
            // The order matters: speed is updated first, the path step is computed from the new
            // speed, and only then does pathPosition advance.
            UpdateCharacterMovement(character);
            UpdateDeltaPath(character);
            character.pathPosition += character.deltaPath;
        }

        /// <summary>
        /// Net acceleration is the node's acceleration plus -1 times BrakeIntensity, and a negative
        /// result marks the character as decelerating. For example, acceleration 1 with brake 3
        /// gives -2.
        /// </summary>
        private void UpdateCharacterMovement(FreeRouteCharacter character)
        {
            _currentNode = GetCurrentNode((character.distanceTraveled / _pathLength) % 1);

            float negativeAccel = _brakingDecelerationInms2 * routeData.nodes[_currentNode].BrakeIntensity;
            character.isDecelerating = (negativeAccel + routeData.nodes[_currentNode].AccelerationInms2) < 0;

            if (!(routeData.nodes[_currentNode].ForceVehicleSpeed))
            {
                // Acceleration applies when moving faster than 0.1, at the path start, or when the
                // node has its own acceleration. Otherwise a slow character is held at zero speed.
                if ((character.speed.magnitude > 0.1f) || RoutesCreatorUtilities.nearlyEqualFloats(character.pathPosition, 0) || routeData.nodes[_currentNode].AccelerationInms2 != 0)
                {
                    character.accel = character.transform.forward * (negativeAccel + routeData.nodes[_currentNode].AccelerationInms2);
                    character.accelSign = Math.Sign(Vector3.Dot(character.accel, character.transform.forward));
                }
                else
                {
                    character.accel = Vector3.zero;
                    character.speed = Vector3.zero;
                }
            }
            Vector3 prevSpeed = character.speed;
            // Keeps the magnitude but points the speed along the current heading. prevSpeed keeps
            // the old direction for the reversal test below.
            character.speed = character.transform.forward * character.speed.magnitude;

            if (character.pathPosition == 0)
                character.speed = character.transform.forward * routeData.initialSpeed;

            if (routeData.nodes[_currentNode].ForceVehicleSpeed)
            {
                character.speed = character.transform.forward * routeData.nodes[_currentNode].forcedSpeed;
            }

            if (character.speed.magnitude <= routeData.nodes[_currentNode].MaxSpeed && !routeData.nodes[_currentNode].ForceVehicleSpeed)
            {
                // The speed turning to point backwards while braking means the character has
                // reversed past zero, so it stops.
                if (character.isDecelerating && RoutesCreatorUtilities.nearlyEqualFloats(Vector3.Dot(prevSpeed, character.transform.forward) / (prevSpeed.magnitude * 1), -1, 0.01f))
                {
                    character.isStopped = true;
                    Stop(character);
                    return;
                }

                // Integrates v += a·dt only while the speed is within MaxSpeed.
                character.speed += character.accel * Time.deltaTime;
                return;
            }

            if (character.speed.magnitude > routeData.nodes[_currentNode].MaxSpeed && !routeData.nodes[_currentNode].ForceVehicleSpeed)
            {
                // Clamps to just below the maximum. For example, MaxSpeed 10 and speed 12 give
                // 9.9.
                character.speed = Vector3.Normalize(character.speed) * (routeData.nodes[_currentNode].MaxSpeed - 0.1f);
            }
        }

        /// <summary>
        /// Converts speed into a path-fraction step and corrects for uneven point spacing. A trial
        /// step shows how far the path really moves, and the step is scaled to match the wanted
        /// distance. For example, speed 10 on a 200-long path with dt 0.02 gives a trial step of
        /// 0.001; if that step moves 0.25, the factor is 10 / 12.5 = 0.8 and deltaPath becomes
        /// 0.0008.
        /// </summary>
        private void UpdateDeltaPath(FreeRouteCharacter character)
        {
            float currentSpeed = routeData.nodes[_currentNode].ForceVehicleSpeed ? routeData.nodes[_currentNode].forcedSpeed / _pathLength : character.speed.magnitude / _pathLength;

            if (currentSpeed != 0)
            {
                float realPathLength = _pathLength * currentSpeed;
                float auxiliarDelta = currentSpeed * Time.deltaTime;
                Vector3 realPos = RoutesCreatorUtilities.PointOnPath(floorPath, character.pathPosition + auxiliarDelta);
                Vector3 lastPos = RoutesCreatorUtilities.PointOnPath(floorPath, character.pathPosition);
                float realPosDistance = Vector3.Magnitude(realPos - lastPos) / Time.deltaTime;
                float factor = realPathLength / realPosDistance;
                character.deltaPath = auxiliarDelta * factor;
            } else
            {
                character.deltaPath = 0;
            }

        }

        private void FindFloorAndRotation(FreeRouteCharacter character)
        {
            // Wraps the position with % 1, except that exactly 1 stays 1 so the route's end is not
            // mapped back to its start.
            var position = (character.pathPosition != 1) ? character.pathPosition % 1 : 1;

            _floorPosition = RoutesCreatorUtilities.PointOnPath(floorPath, position);
            int factor = routeData.nodes[_currentNode].Backwards ? -1 : 1;

            // Away from both ends, the target is 0.02 ahead on the path, or behind when the node
            // runs backwards.
            if (position - _lookAheadAmount >= 0 && (position + _lookAheadAmount) <= 1)
            {
                _lookTarget = RoutesCreatorUtilities.PointOnPath(floorPath, position + _lookAheadAmount * factor);
            }
            else if (position + _lookAheadAmount > 1)
            {
                // Near the end there is no path left ahead, so the direction from 0.02 back to the
                // end point is extended past the character.
                Vector3 direction = Vector3.Normalize(RoutesCreatorUtilities.PointOnPath(floorPath, 1) - RoutesCreatorUtilities.PointOnPath(floorPath, position - _lookAheadAmount));
                _lookTarget = RoutesCreatorUtilities.PointOnPath(floorPath, position) + direction * _lookAheadAmount * factor;
            }

            if (position - _lookAheadAmount < 0)
            {
                if (character.pathPosition < 1)
                {
                    // The first frame after a reset looks along _initDir. Later frames near the
                    // start look at the 0.02 point, or at the path start when backwards.
                    if (!character.firstLookAt)
                    {
                        _lookTarget = _floorPosition + _initDir * _lookAheadAmount * factor;
                        character.firstLookAt = true;
                    }
                    else
                    {
                        if (factor == 1)
                        {
                            _lookTarget = RoutesCreatorUtilities.PointOnPath(floorPath, _lookAheadAmount);
                        }
                        else
                        {
                            _lookTarget = RoutesCreatorUtilities.PointOnPath(floorPath, 0);
                        }
                    }
                }
            }
        }

        private void CharacterUpdate(FreeRouteCharacter character)
        {
            // Recomputing distanceTraveled from pathPosition before moving keeps the node lookup
            // consistent with the character's actual place.
            if (_isPlaying || extraCharsNeedUpdate)
            {
                character.distanceTraveled = RoutesCreatorUtilities.getPartialPathLength(floorPath, character.pathPosition);

                UpdateMovement(character);
                if (character.isVehicle)
                {
                    character.lights = routeData.nodes[_currentNode].Lights;

                    if (routeData.nodes[_currentNode].BrakeIntensity > 0)
                    {
                        character.BrakingLightsOn();
                    }
                    else
                    {
                        character.BrakingLightsOff();
                    }

                    character.lightsOption = (LightsOption)routeData.nodes[_currentNode].BlinkerLights;
                }

                bool skipRotation = false;
                if (routeData.loop)
                {
                    // Looping past the end restarts the character at the start with its start
                    // speed and facing. Pending delayed activations are cancelled when extras
                    // exist.
                    if (character.pathPosition > 1)
                    {
                        character.pathPosition = 0;
                        character.distanceTraveled = 0;

                        SetCharacterInitPosAndRot(character);

                        if (routeData.nodes[0].Backwards)
                        {
                            character.transform.rotation = Quaternion.LookRotation(-character.transform.forward);
                        }
                        
                        character.speed = routeData.nodes[0].ForceVehicleSpeed ? character.transform.forward * routeData.nodes[0].forcedSpeed : character.transform.forward * routeData.initialSpeed;

                        if (extraChars != null)
                        {
                            coroutineService.StopAllCoroutines(this);
                        }
                    }
                    else if (character.pathPosition < 0)
                    {
                        // A negative position from backwards travel wraps to the same spot near
                        // the end.
                        character.pathPosition += 1;
                    }
                }
                else if (character.pathPosition > 1)
                {
                    // A non-looping route clamps at 1 and stops there, which later makes Stop
                    // apply the last node's lights.
                    character.pathPosition = 1;
                    Stop(character);

                    if (extraCharsNeedUpdate)
                    {
                        // While extras are still running, the main character is not repositioned,
                        // so it stays where it stopped.
                        skipRotation = character == this.character;
                    }

                    if (simMode.IsTrainingManagerMode())
                    {
                        _frManager.SetRouteLineRendererEnabled(this, true);
                    }
                }

                if (!skipRotation)
                {
                    FindFloorAndRotation(character);
                    // The character moves to the floor point and then looks at the target, both
                    // computed above for this character.
                    character.Move(_floorPosition, routeData.nodes[_currentNode].Backwards, IsPlaying || extraCharsNeedUpdate);
                    character.transform.LookAt(_lookTarget);
                }

                // At the path start in runtime mode, a respawn at node 0 syncs the position over
                // the network.
                if (character.pathPosition == 0 && character.gameObject.activeInHierarchy)
                {
                    if (!simMode.IsTrainingManagerMode())
                        character.transformSync.Respawn(routeData.nodes[0].NodePos, character.transform.rotation, 0);
                }
            }
        }
    }
}
