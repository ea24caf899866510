/*
 * Represents one node of a free route as a scene object. It owns a serializable block of node
 * settings, places and turns its clickable button over the route's floor path, and opens the
 * route-editing canvas when clicked. Zenject injects the position and ids through Constructor, and
 * Initialize then builds the settings, filling them from injected defaults in training-manager
 * mode. The owning route controller is fetched on demand from the editor or runtime manager
 * according to the simulator mode. It is used to tell first, inner and last nodes apart, to read
 * the floor path and to walk later nodes, and vehicle-behaviour setters copy each new value
 * forward onto the passive nodes that follow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace RouteCreator
{
    public class FreeRouteNode : MonoBehaviour, INodeSettingsAccesible, IInitializable
    {
        /// <summary>
        /// Every dependency is optional, so a field stays null when the container does not bind it;
        /// which ones are read depends on the simulator-mode branch taken.
        /// </summary>
        [Inject(Optional = true)] private TrainingManagerEditorFreeRouteManager _frManager;
        [Inject(Optional = true)] private AddItemController _addItemController;

        [Inject(Optional = true)] private EditFreeRoutesCanvas.EditFreeRouteCanvasFactory _freeRouteCanvasFactory;
        [Inject(Optional = true)] private NodeDefaultSettings _injectedSettings;
        [Inject(Optional = true)] private ITrainingManagerEditorSceneService _tmEditorSceneService;
        [Inject(Optional = true)] private NodeUISettings _injectedUISettings;
        [Inject(Optional = true)] private ISimulatorModes simMode;
        [Inject(Optional = true)] private FreeRouteRuntimeManager _frRuntimeManager;
        [Inject(Optional = true)] private TMRuntimeMenu _tmRuntimeMenu;
        [Header("Node UI settings")] [SerializeField]
        private GameObject _nodeButtonGO;

        [SerializeField] private Button _button;
        [SerializeField] private Image _targetImage;
        [SerializeField] private BoxCollider _nodeButtonCollider;        
        private TMFRNodeData _nodeData;
        /// <summary>
        /// _nodePos, _nodeId and _belongingRouteId only carry the injected arguments until
        /// Initialize copies them into _nodeData, which holds the real values from then on.
        /// </summary>
        private Vector3 _nodePos;
        private int _nodeId;
        private int _belongingRouteId;
        /// <summary>
        /// Screen-space mouse position captured at the end of an OnClick that opened the panel,
        /// after the panel has been placed.
        /// </summary>
        [HideInInspector] public Vector3 pixelCoorsMousePosOnClick;        
        public delegate void OnNodeToRenderPath();
        public event OnNodeToRenderPath onNodeToRendererPathEvent;        
        private Vector3 normalDir;
        private Vector3 forwardDir;
        /// <summary>
        /// _nearestPoint and _distance are written only by the fallback search in GetForward;
        /// OnDrawGizmos draws _nearestPoint.
        /// </summary>
        private Vector3 _nearestPoint;
        private float _distance;        

        /// <summary>
        /// Stores the factory arguments; the settings object does not exist until Initialize builds
        /// it from them.
        /// </summary>
        [Inject]
        public void Constructor(Vector3 nodePosArg, int nodeId, int belongingRouteIdArg)
        {
            _nodePos = nodePosArg;
            _nodeId = nodeId;
            _belongingRouteId = belongingRouteIdArg;
        }

        [Inject]
        public void Initialize()
        {
            // Settings start with the given id, route and position and with IsPartOfLineRenderPath
            // set; every other value keeps its type default.
            _nodeData = new TMFRNodeData(_nodePos, _nodeId, _belongingRouteId);

            // Injected defaults are applied only in training-manager mode; in other modes the
            // vehicle values stay zero or false until settings are assigned through GetSettings or
            // the setters.
            if (simMode.IsTrainingManagerMode())
            {
                _nodeData.setDefaultValuesFromInjectedSettings(_injectedSettings);
            }
        }

        /// <summary>
        /// Zenject factory whose three arguments reach Constructor in order as position, node id
        /// and route id.
        /// </summary>
        public class NodeFactory : Factory<Vector3, int, int, FreeRouteNode>
        {
        }

        public void OnClick()
        {
            // The edit panel opens only when no scene item is selected, the manager is not midway
            // through creating a route and this node's route is closed; otherwise the click does
            // nothing.
            if (!_tmEditorSceneService.IsItemSelected() &&
                !_frManager._underInitCreationRoute &&
                BelongingRoute().isClosed)
            {
                if (ObjectUtil.IsNotNull(_tmEditorSceneService.ItemOptionsPanel))
                {
                    _tmEditorSceneService.HideItemOptionsPanel();
                }

                _addItemController.EnablePanelRecursively(false);
                _tmRuntimeMenu.ShowObjectsPanel(false);
                // Stores this node as the manager's selection before the next line asks the
                // manager for the controller of the selected node.
                _frManager._selectedNode = this;
                _frManager.GetFrcFromSelectedNodeTransform().EditionStatus = true;
                var instance = _freeRouteCanvasFactory.Create();
                // The panel starts at the mouse position, moved by CalculatePanelPosition so it
                // stays on screen.
                Transform panelTransform = instance.gameObject.transform.GetComponentInChildren<PanelController>().GetPanelTransform();
                Vector3 panelPos = CalculatePanelPosition(instance.GetComponentInChildren<PanelController>().GetPanelTransform());
                panelTransform.position = panelPos;
                // Recorded after the panel is placed, in screen pixels.
                pixelCoorsMousePosOnClick = Input.mousePosition;                
            }
        }

        /// <summary>
        /// Calcula la posición donde pintar el panel al instanciarlo
        /// </summary>
        private Vector3 CalculatePanelPosition(Transform panelTransform)
        {
            // Starts at the mouse position in screen pixels and moves the panel to the other side
            // of the cursor on any axis where it would leave the screen. On a 1920-pixel-wide
            // screen, a click at x = 1800 with a 300-wide panel gives 2100 > 1920, so x becomes
            // 1500. A click at y = 100 with a 250-high panel gives -150 < 0, so y becomes 350.
            Vector3 res = Input.mousePosition;
            // The cast expects the panel transform to be a RectTransform; rect supplies its width
            // and height.
            Rect panelRect = (panelTransform as RectTransform).rect;

            if (res.x + panelRect.width > Screen.width)
            {
                res.x -= panelRect.width;
            }

            if (res.y - panelRect.height < 0)
            {
                res.y += panelRect.height;
            }

            return res;
        }

        /// <summary>
        /// Replaces this node's settings with a copy of source's, placed at pos and numbered one
        /// after source.
        /// </summary>
        public void Clone(FreeRouteNode source, Vector3 pos)
        {
            _nodeData.Clone(source, pos);
        }

        private interface ICloneable
        {
            void Clone(FreeRouteNode source, Vector3 pos);
        }

        [System.Serializable]
        private class TMFRNodeData : ICloneable
        {
            public Settings _settings;

            public TMFRNodeData(Vector3 nodePosArg, int nodeId, int belongingRouteIdArg)
            {
                _settings = new Settings();
                _settings.Id = nodeId;
                _settings.BelongingRouteId = belongingRouteIdArg;
                _settings.NodePos = nodePosArg;
                _settings.IsPartOfLineRenderPath = true;
            }

            public TMFRNodeData()
            {
            }

            public void Clone(FreeRouteNode source, Vector3 pos)
            {
                // Round-trips the settings through XML, so the new object shares no reference with
                // the source's settings; every tagged public property of Settings is copied.
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));

                using (MemoryStream settingsClone = new MemoryStream())
                {
                    serializer.Serialize(settingsClone, source.GetSettings);
                    // The stream is rewound to the start before deserializing; otherwise the
                    // reader would begin at the end of what was just written.
                    settingsClone.Position = 0;
                    _settings =
                        (Settings)serializer.Deserialize(settingsClone);
                }

                // A clone is always passive, sits at the requested position and takes the next id,
                // so cloning node 2 gives node 3.
                _settings.IsPasiveNode = true;
                _settings.Id = source.Id + 1;
                _settings.NodePos = pos;
            }

            public void setDefaultValuesFromInjectedSettings(NodeDefaultSettings injectedSettings)
            {
                _settings.Lights = injectedSettings.lights;
                _settings.Backwards = injectedSettings.backwards;
                _settings.ForceVehicleSpeed = injectedSettings.forceVehicleSpeed;
                // Defaults are entered in km/h and stored in m/s: multiplying by 0.2777778 (1/3.6)
                // turns 36 km/h into 10 m/s.
                _settings.ForcedSpeed = injectedSettings.forcedSpeedinKmh * 0.2777778f;
                _settings.MaxSpeed = injectedSettings.maxSpeedInKmh * 0.2777778f;
                _settings.AccelerationInms2 = injectedSettings.accelerationInms2;
                _settings.BrakeIntensity = injectedSettings.brakeIntensity;
                // The first node (id 0) is never passive, whatever the default says.
                _settings.IsPasiveNode = _settings.Id != 0
                    ? injectedSettings.isPasiveNode
                    : false;
            }
        }

        /// <summary>
        /// Builds the button rotation with world up as its up axis. Forward comes from GetForward
        /// when the route has a floor path, which also snaps the node onto that path, and the
        /// rotation is identity otherwise. The first node gets an extra 90° turn about its up axis.
        /// </summary>
        private Quaternion GetRotation()
        {
            normalDir = CalculateNormal(transform.position);

            Quaternion res;
            if (ObjectUtil.IsNotNull(BelongingRoute().floorPath))
            {
                forwardDir = GetForward();
                res = Quaternion.LookRotation(forwardDir, normalDir);
            }
            else
            {
                res = Quaternion.identity;
            }

            if (IsTheFirst())
            {
                res *= Quaternion.Euler(0, 90, 0);
            }

            return res;
        }

        /// <summary>
        /// Ignores point and always returns world up, also storing it in normalDir.
        /// </summary>
        private Vector3 CalculateNormal(Vector3 point)
        {
            normalDir = Vector3.up;
            return normalDir;
        }
        private void LookToNextNode()
        {
            _nodeButtonGO.transform.rotation = GetRotation();
        }
        /// <summary>
        /// Copies the node's transform position into its settings, then lifts the button object
        /// above it by the configured floor separation.
        /// </summary>
        public void MoveUp()
        {
            NodePos = transform.position;
            _nodeButtonGO.transform.position = NodePos + (UnityEngine.Vector3.up * _injectedUISettings.nodeButtonFloorSeparation);
        }
        public void SizeSet()
        {
            float size = _injectedUISettings.nodeButtonSize;
            _button.transform.localScale = new Vector3(size, size, size);
        }
        /// <summary>
        /// Applies position, then rotation, then scale to the button; the rotation step goes
        /// through GetForward, which may move the node's own transform onto the floor path.
        /// </summary>
        public void SetNodeUITransform()
        {
            MoveUp();
            LookToNextNode();
            SizeSet();
        }
        /// <summary>
        /// Picks sprites by position in the route: inner nodes use the middle set, node 0 the
        /// initial set and any remaining node the final set. The same choice is made for the
        /// normal, hover and pressed states.
        /// </summary>
        public void SetNodeSprites()
        {
            _targetImage.sprite = IsInnerNode()
                ? _injectedUISettings.middleNormal
                : IsTheFirst()
                    ? _injectedUISettings.initialNormal
                    : _injectedUISettings.finalNormal;

            // A fresh SpriteState is assigned whole, so its disabled and selected sprites are
            // reset to null.
            SpriteState spriteState = new SpriteState();
            spriteState.highlightedSprite = IsInnerNode()
                ? _injectedUISettings.middleHover
                : IsTheFirst()
                    ? _injectedUISettings.initialHover
                    : _injectedUISettings.finalHover;
            spriteState.pressedSprite = IsInnerNode()
                ? _injectedUISettings.middlePressed
                : IsTheFirst()
                    ? _injectedUISettings.initialPressed
                    : _injectedUISettings.finalPressed;

            _button.spriteState = spriteState;
        }

        /// <summary>
        /// Looks the controller up by BelongingRouteId in the editor manager in training-manager
        /// mode and in the runtime manager in simulation mode, and returns null in any other mode.
        /// </summary>
        private FreeRouteController BelongingRoute()
        {
            if (simMode.IsTrainingManagerMode())
            {
                return _frManager.GetFrcFromRouteId(BelongingRouteId);
            }

            if (simMode.IsSimulationMode())
            {
                return _frRuntimeManager.GetFrcFromRouteId(BelongingRouteId);
            }

            return null;
        }

        /// <summary>
        /// Ray normalizes its direction, so the cross product's squared length is the squared
        /// perpendicular distance from point to the line. For a ray from the origin pointing up and
        /// point (3, 5, 4), the cross is (4, 0, -3) and the result is 25, a horizontal distance of
        /// 5; height along the ray does not count.
        /// </summary>
        public float DistancePointToLineSqr(Ray ray, Vector3 point)
        {
            return Vector3.Cross(ray.direction, point - ray.origin).sqrMagnitude;
        }

        /// <summary>
        /// Returns the floor-path point horizontally nearest to the node, measured from a vertical
        /// line through its position; ties keep path order because OrderBy is stable, and an empty
        /// path yields Vector3.zero.
        /// </summary>
        private Vector3 GetClosestToVerticalFloorPathPoint()
        {
            Ray vertical = new Ray(transform.position, Vector3.up);

            return BelongingRoute()
                .floorPath.ToList()
                .OrderBy(point => DistancePointToLineSqr(vertical, point))
                .FirstOrDefault();
        }

        /// <summary>
        /// Snaps the node onto the path point found by GetClosestToVerticalFloorPathPoint and
        /// returns the vector from it to the next path point. For the last node it uses the
        /// previous point, so the last node faces back along the path. With path points A, B, C and
        /// a node over B that is not last, the result is C - B.
        /// </summary>
        public Vector3 GetForward()
        {
            List<Vector3> floorPath = BelongingRoute().floorPath.ToList();

            // IndexOf compares with Vector3 equality, so it finds the element the ordering picked
            // whenever that point comes from this list.
            int idx = floorPath.IndexOf(GetClosestToVerticalFloorPathPoint());

            Vector3 nodePos = new Vector3();

            if (idx != -1)
            {
                nodePos = floorPath.ElementAt(idx);
            }
            else
            {               
                // When the index is not found, searches by full 3D distance for the nearest path
                // point, keeping it in _nearestPoint for the gizmo, and logs both the node
                // position and the result.
                Debug.LogError($"Point {transform.position} not found");
                _nearestPoint = Vector3.zero;
                _distance = float.MaxValue;
                foreach (var point in floorPath)
                {
                    if (Vector3.Distance(point, transform.position) < _distance)
                    {
                        _distance = Vector3.Distance(point, transform.position);
                        _nearestPoint = point;
                    }
                }
                nodePos = _nearestPoint;
                Debug.LogError($"nearest point: {_nearestPoint}");
            }

            // Both the transform and the stored NodePos move to the chosen path point, so calling
            // GetForward changes the node's position.
            transform.position = nodePos;
            NodePos = transform.position;            
            int offset = IsTheLast() ? -1 : 1;
            return floorPath[idx + offset] - transform.position;
        }

        /// <summary>
        /// Draws the last fallback nearest point as a red sphere of radius 0.5; it stays at the
        /// origin until a fallback search has run.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(_nearestPoint, 0.5f);
        }

        /// <summary>
        /// Enables or disables only the button's BoxCollider.
        /// </summary>
        public void SetNodeUIClickable(bool value)
        {
            _nodeButtonCollider.enabled = value;
        }
        /// <summary>
        /// Inner means neither id 0 nor the last id of the route, so with five nodes ids 1 to 3 are
        /// inner; the count is always read from the editor manager, whatever the simulator mode.
        /// </summary>
        public bool IsInnerNode()
        {
            int routesCount = _frManager.GetFrcFromRouteId(BelongingRouteId).routeData.nodes.Count();
            int id = Id;
            return id != routesCount - 1 && Id != 0;
        }
        public bool IsTheFirst() => Id == 0;
        /// <summary>
        /// Chooses the controller by mode as BelongingRoute does. A route with no nodes counts
        /// every node as last; otherwise only id count - 1 is last.
        /// </summary>
        public bool IsTheLast()
        {
            FreeRouteController frc = null;
            if (simMode.IsTrainingManagerMode())
            {
                frc = _frManager.GetFrcFromRouteId(BelongingRouteId);
            }
            else if (simMode.IsSimulationMode())
            {
                frc = _frRuntimeManager.GetFrcFromRouteId(BelongingRouteId);
            }
            else
            {
                Debug.LogError("FreeRouteController not assigned. Neither TM mode nor simulation mode");
            }

            return frc.routeData.nodes.Count() <= 0 || Id == frc.routeData.nodes.Count() - 1;
        }
        /// <summary>
        /// Id, BelongingRouteId and NodePos read and write the settings object directly, so they
        /// need Initialize to have run.
        /// </summary>
        public int Id
        {
            get => _nodeData._settings.Id;
            set => _nodeData._settings.Id = value;
        }

        public int BelongingRouteId
        {
            get => _nodeData._settings.BelongingRouteId;
            set => _nodeData._settings.BelongingRouteId = value;
        }

        public Vector3 NodePos
        {
            get => _nodeData._settings.NodePos;
            set => _nodeData._settings.NodePos = value;
        }

        /// <summary>
        /// For characters that are neither vehicles nor Logsim vehicles, this getter and those of
        /// BacwardsLights, BlinkerLights (which gives 0) and Backwards report false whatever is
        /// stored. The setters still write and chain the stored value.
        /// </summary>
        public bool Lights
        {
            get
            {
                FreeRouteCharacter character = BelongingRoute().character;
                if (!character.isVehicle && !character.isLogsimVehicle)
                {
                    return false;
                }

                return _nodeData._settings.Lights;
            }
            set => chainPasivePropertySet<bool>(value, NodeTypeFields.lights);
        }

        public bool BacwardsLights
        {
            get
            {
                FreeRouteCharacter character = BelongingRoute().character;
                if (!character.isVehicle && !character.isLogsimVehicle)
                {
                    return false;
                }

                return _nodeData._settings.BackwardsLights;
            }
            set => chainPasivePropertySet<bool>(value, NodeTypeFields.backwardsLights);
        }

        public int BlinkerLights
        {
            get
            {
                FreeRouteCharacter character = BelongingRoute().character;
                if (!character.isVehicle && !character.isLogsimVehicle)
                {
                    return 0;
                }

                return _nodeData._settings.Blinkers;
            }
            set => chainPasivePropertySet<int>(value, NodeTypeFields.blinkerLights);
        }

        public bool Backwards
        {
            get
            {
                FreeRouteCharacter character = BelongingRoute().character;
                if (!character.isVehicle && !character.isLogsimVehicle)
                {
                    return false;
                }

                return _nodeData._settings.Backwards;
            }
            set => chainPasivePropertySet<bool>(value, NodeTypeFields.backwards);
        }

        /// <summary>
        /// ForceVehicleSpeed, forcedSpeed, MaxSpeed, AccelerationInms2 and BrakeIntensity have no
        /// character check; their setters chain like the others.
        /// </summary>
        public bool ForceVehicleSpeed
        {
            get => _nodeData._settings.ForceVehicleSpeed;
            set => chainPasivePropertySet<bool>(value, NodeTypeFields.forceVehicleSpeed);
        }

        public float forcedSpeed
        {
            get => _nodeData._settings.ForcedSpeed;
            set => chainPasivePropertySet<float>(value, NodeTypeFields.forcedSpeed);
        }

        public float MaxSpeed
        {
            get => _nodeData._settings.MaxSpeed;
            set => chainPasivePropertySet<float>(value, NodeTypeFields.maxSpeed);
        }

        public float AccelerationInms2
        {
            get => _nodeData._settings.AccelerationInms2;
            set => chainPasivePropertySet<float>(value, NodeTypeFields.accelerationInms2);
        }

        public float BrakeIntensity
        {
            get => _nodeData._settings.BrakeIntensity;
            set => chainPasivePropertySet<float>(value, NodeTypeFields.brakeIntensity);
        }

        /// <summary>
        /// Passive state is set on this node only, without chaining; it decides how far later
        /// setter chains reach.
        /// </summary>
        public bool IsPasiveNode
        {
            get => _nodeData._settings.IsPasiveNode;
            set => _nodeData._settings.IsPasiveNode = value;
        }

        /// <summary>
        /// The event fires before the new value is stored, so handlers that read this property
        /// still see the old value.
        /// </summary>
        public bool IsPartOfLineRenderPath
        {
            get => _nodeData._settings.IsPartOfLineRenderPath;
            set
            {
                onNodeToRendererPathEvent?.Invoke();
                _nodeData._settings.IsPartOfLineRenderPath = value;
            }
        }

        /// <summary>
        /// Exposes the settings object itself, not a copy; Clone serializes it and the setter
        /// replaces it whole.
        /// </summary>
        public Settings GetSettings
        {
            get => _nodeData._settings;
            set => _nodeData._settings = value;
        }

        /// <summary>
        /// Writes the value to this node and then, unless this node is last, copies it to each
        /// following node while that node is passive. The walk stops at the first active node or
        /// the end of the list. Setting lights on node 1 of six nodes, where 2 and 3 are passive
        /// and 4 is not, updates nodes 1, 2 and 3. Node ids serve as indexes into routeData.nodes.
        /// </summary>
        private void chainPasivePropertySet<T>(T value, NodeTypeFields type)
        {
            // In training-manager mode the walk starts after the manager's selected node; in other
            // modes it starts after this node's Id.
            int newNodeId = simMode.IsTrainingManagerMode()
                ? _frManager.GetNodeIdFromSelectedNode()
                : Id;

            this.setNodeField(this, value, type);
            if (!IsTheLast())
            {
                //para encadenar propiedades pasivas desde el nodo actual al último
                newNodeId++;
                for (; newNodeId < BelongingRoute().routeData.nodes.NodeCount
                    && BelongingRoute().routeData.nodes[newNodeId].IsPasiveNode; newNodeId++)
                {
                    this.setNodeField<T>(BelongingRoute().routeData.nodes[newNodeId], value, type);
                }
            }
        }

        /// <summary>
        /// Selects which settings property setNodeField writes.
        /// </summary>
        public enum NodeTypeFields
        {
            lights,
            backwardsLights,
            blinkerLights,
            backwards,
            forceVehicleSpeed,
            forcedSpeed,
            maxSpeed,
            accelerationInms2,
            brakeIntensity
        }

        /// <summary>
        /// Unboxes the value into one of three typed locals by its runtime type, then writes the
        /// local that matches the chosen field. A value whose type differs from the field's kind
        /// arrives as false or 0, so an int passed for lights stores false. It writes straight into
        /// the target node's settings, bypassing that node's property setters and their chaining.
        /// </summary>
        private void setNodeField<T>(FreeRouteNode node, T value, NodeTypeFields fieldType)
        {
            bool bValue = false;
            float fValue = 0f;
            int iValue = 0;

            if (value.GetType() == typeof(bool))
            {
                bValue = Convert.ToBoolean(value);
            }
            else
            {
                if (value.GetType() == typeof(float))
                {
                    fValue = Convert.ToSingle(value);
                }
                else
                {
                    if (value.GetType() == typeof(int))
                    {
                        iValue = Convert.ToInt32(value);
                    }
                }
            }

            switch (fieldType)
            {
                case NodeTypeFields.lights:
                    node._nodeData._settings.Lights = bValue;
                    break;

                case NodeTypeFields.backwardsLights:
                    node._nodeData._settings.BackwardsLights = bValue;
                    break;

                case NodeTypeFields.blinkerLights:
                    node._nodeData._settings.Blinkers = iValue;
                    break;

                case NodeTypeFields.backwards:
                    node._nodeData._settings.Backwards = bValue;
                    break;

                case NodeTypeFields.forceVehicleSpeed:
                    node._nodeData._settings.ForceVehicleSpeed = bValue;
                    break;

                case NodeTypeFields.forcedSpeed:
                    node._nodeData._settings.ForcedSpeed = fValue;
                    break;

                case NodeTypeFields.maxSpeed:
                    node._nodeData._settings.MaxSpeed = fValue;
                    break;

                case NodeTypeFields.accelerationInms2:
                    node._nodeData._settings.AccelerationInms2 = fValue;
                    break;

                case NodeTypeFields.brakeIntensity:
                    node._nodeData._settings.BrakeIntensity = fValue;
                    break;
            }
        }

        /// <summary>
        /// XML-serializable node settings; the element names fix the XML that Clone writes and
        /// reads, and XmlSerializer needs the public parameterless constructor.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            [XmlElement("id")] public int Id { get; set; }
            [XmlElement("belongingRouteId")] public int BelongingRouteId { get; set; }
            [XmlElement("nodePos")] public Vector3 NodePos { get; set; }
            [XmlElement("lights")] public bool Lights { get; set; }
            [XmlElement("backwardsLights")] public bool BackwardsLights { get; set; }
            [XmlElement("blinkers")] public int Blinkers { get; set; }
            /// <summary>
            /// No member of FreeRouteNode writes BrakeLights; it only travels through serialization
            /// and cloning.
            /// </summary>
            [XmlElement("BrakeLights")] public bool BrakeLights { get; set; }
            [XmlElement("backwards")] public bool Backwards { get; set; }
            [XmlElement("forceVehicleSpeed")] public bool ForceVehicleSpeed { get; set; }
            /// <summary>
            /// ForcedSpeed and MaxSpeed hold m/s when filled from the injected defaults.
            /// </summary>
            [XmlElement("forcedSpeed")] public float ForcedSpeed { get; set; }
            [XmlElement("maxSpeed")] public float MaxSpeed { get; set; }

            [XmlElement("accelerationInms2")]
            public float AccelerationInms2 { get; set; }

            [XmlElement("brakeIntensity")] public float BrakeIntensity { get; set; }
            [XmlElement("isPasiveNode")] public bool IsPasiveNode { get; set; }

            [XmlElement("isPartOfLineRenderPath")]
            public bool IsPartOfLineRenderPath { get; set; }

            public Settings()
            {
            }
        }
    }
}
