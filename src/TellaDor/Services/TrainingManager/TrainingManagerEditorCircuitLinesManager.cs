/*
 * Editor-side component that owns the circuit lines of the current training manager exercise and
 * mediates their editing: creating lines and nodes, allowing one line in edit mode at a time,
 * committing dragged nodes and setting how each line's renderer looks. Construct takes the
 * exercise's line list, Initialize injects and initializes each line and builds the layer mask and
 * lookup maps, and InitializeInScene grabs the camera and rebuilds every line's nodes from their
 * serialized settings. Each frame Update commits a dragged node when the mouse is released and
 * refreshes line renderers once the camera stops. The selected node's ids are read from its
 * GameObject name, so that naming has to be kept.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using Zenject;

// ReSharper disable once CheckNamespace
namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// CircuitLine manager
    /// </summary>
    public class TrainingManagerEditorCircuitLinesManager : MonoBehaviour, IInitializable
    {
        /// <summary>
        /// Construct reads this field directly, so it must be bound whenever this component is
        /// injected, even though the attribute marks it optional.
        /// </summary>
        [InjectOptional] readonly TrainingManagerEditorGlobalService trainingManagerGlobalService;
        [InjectOptional] readonly ITrainingManagerEditorSceneService _tmEditorSceneService;
        [InjectOptional] private TMRuntimeDialog _tmRuntimeDialog;
        [InjectOptional] private IOrchestrator _orchestrator;
        [InjectOptional] private ILocalizationService _localizationService;
        [InjectOptional] private IAWSCameraService _logicCamera;

        /// <summary>
        /// Set from outside. Its GameObject name carries the node index and line id that the
        /// Get...FromSelectedNode methods parse.
        /// </summary>
        [HideInInspector] public  RouteCreator.TmCircuitLineNode   _selectedNode;
        /// <summary>
        /// Construct sets this to the exercise's own CircuitLines list, so Add and Remove here
        /// change the exercise data directly.
        /// </summary>
        public List<RouteCreator.CircuitLineController> _lines;
        public DiContainer _container;
        
        private RouteCreator.CircuitLineController.LineControllerFactory _circuitLineFactory;
        /// <summary>
        /// Set once the selected node's transform differs from its stored position, and cleared
        /// when the move is committed.
        /// </summary>
        private bool _selectedNodeMoving;
        
        /// <summary>
        /// Set true by CreateCircuitLine and by accepting the popup on a one-node line. While it is
        /// true, Update does not commit node drags.
        /// </summary>
        [HideInInspector] public bool         _underInitCreationLine;
        [HideInInspector] public int groundLayerMask;

        [HideInInspector] public Camera _cam;
        
        /// <summary>
        /// Camera position from the previous frame and whether it changed then, used to detect when
        /// the camera comes to rest.
        /// </summary>
        private Vector3 _lasCamPos;
        private bool _isCameraMoving;

        private bool _createCircuitLineNodeOnclick;
        /// <summary>
        /// The setter goes through ConditionalCreateNodeOnClickSet, so assigning false can be
        /// refused and leave the value true.
        /// </summary>
        public bool createCircuitLineNodeOnclick
        {
            get => _createCircuitLineNodeOnclick;
            set => ConditionalCreateNodeOnClickSet(value);
        }
        /// <summary>
        /// Won't allow the edition mode if the circuitline has less than two nodes
        /// and show a popup indicating this fact
        /// </summary>
        /// <param name="value"></param>
        private void ConditionalCreateNodeOnClickSet(bool value)
        {
            // Turning the mode on is always accepted. Turning it off is refused when the single
            // line in edit mode has fewer than two nodes. For example, a line with 1 node shows
            // the popup and the flag goes back to true.
            _createCircuitLineNodeOnclick = value;
            if (!_createCircuitLineNodeOnclick)
            {
                var underEditModeCircuitLine = GetUnderEditModeLine();
                if (underEditModeCircuitLine != null && underEditModeCircuitLine.lineData.nodes.nodeCount < 2)
                {
                    // Uses the localization service even though its injection is optional.
                    var title = _localizationService.Get("hud_not_available_title");
                    var subtitle = _localizationService.Get("locution_1931");
                    ShowPopUp(title, subtitle);
                    _createCircuitLineNodeOnclick = true;
                    return;
                }
   
                _createCircuitLineNodeOnclick = false;
                // Leaving node-creation mode also takes the edited line out of edit mode.
                if (underEditModeCircuitLine != null) underEditModeCircuitLine.EditionStatus = false;
            }
        }
        [HideInInspector] public GameObject _distanceToNextNodeCanvasPrefab;
        

        //this is for the _trackRoadIndices, so that they are by route
        [HideInInspector] public Dictionary<int, string> routeIdsWithMojoScripts;
        /// <summary>
        /// Created empty in Initialize and keyed by lineData.Id. The appearance methods below index
        /// it directly, so a line without an entry throws KeyNotFoundException there.
        /// </summary>
        [SerializeField]  public Dictionary<int, RouteCreator.CircuitLineRenderer> _lineRenderers;

        [Inject]
        void Construct(DiContainer container, RouteCreator.CircuitLineController.LineControllerFactory circuitLineFactory)
        {
            _container = container;
            _circuitLineFactory = circuitLineFactory;
            // Runs at injection, before Initialize, so the list exists by the time Initialize
            // loops over it.
            _lines = trainingManagerGlobalService.Exercise.TrainingManagerExercise.CircuitLines;
        }
        
        #region Unity
        public void Initialize()
        {
            // NameToLayer gives a layer index and the shift turns it into one mask bit. If the
            // three layers were 8, 9 and 10, the mask would be 256 | 512 | 1024 = 1792.
            var groundLayer = 1 << LayerMask.NameToLayer("P_Ground");
            var sandLayer = 1 << LayerMask.NameToLayer("P_SandTerrain");
            var groundTerrainLayer = 1 << LayerMask.NameToLayer("P_GroundTerrain");
            groundLayerMask = groundLayer | sandLayer | groundTerrainLayer;

            //- circuit line init
            {
                for (var i = 0; i < _lines.Count; i++)
                {
                    // Injection comes first so each line has its dependencies before its own
                    // Initialize runs.
                    _container.Inject(_lines[i]);
                    _lines[i].Initialize();
                }
                // Both maps are recreated here, so entries added before Initialize are discarded.
                routeIdsWithMojoScripts = new Dictionary<int, string>();
                _lineRenderers     = new Dictionary<int, RouteCreator.CircuitLineRenderer>();

            }
        }

        private void OnDrawGizmos()
        {
            if (_lines == null || _lines.Count == 0) return;
            _lines.ForEach(line =>
            {
                // Only lines with at least two nodes are drawn, since a single node has no
                // segment.
                if (line.lineData.nodes.nodeCount >= 2)
                {
                    line.OnDrawGizmos();
                }
            });
        }

        

       

        public void CreateCircuitLine(Vector3 initPos )
        {
            // Stops Update from committing a drag while the new line's first node is being placed.
            _underInitCreationLine = true;
            var circuitLine = _circuitLineFactory.Create(initPos);
            circuitLine.InitCreatedFromFactoryCircuitLine(initPos);
            _lines.Add(circuitLine);
            
            // The factory-created line starts with one node at index 0, which is set up here for
            // display.
            circuitLine.lineData.nodes[0].SetNodeSprites();
            circuitLine.lineData.nodes[0].MoveUp();
            circuitLine.lineData.nodes[0].SizeSet();
        }

        /// <summary>
        /// Reads the last character of each line name as a digit and returns the smallest
        /// non-negative id not yet used. With names ending 0, 1 and 3 the loop stops at 2. A name
        /// ending in a non-digit throws FormatException, and a name ending "10" counts as 0.
        /// </summary>
        public int GetAvailableLineNameId()
        {
            var notVailbaleIds = new List<int>();
            _lines.ForEach(route =>
            {
                var lastChar = route.lineData.Name.Substring(route.lineData.Name.Length - 1);
                int id = int.Parse(lastChar);
                notVailbaleIds.Add(id);
            });
            var availableId = -1;
            do
            {
                availableId++;
            } while (notVailbaleIds.Contains(availableId));
            return availableId;
        }
        

        public void DeleteCircuitLine(RouteCreator.CircuitLineController line)
        {
            // Node objects go first and the line is taken out of the list before the renderer
            // lookup, so a missing renderer entry throws after those steps are done. The Destroy
            // call resolves to this class's Destroy, which uses DestroyImmediate.
            line.lineData.nodes.ForEach(node => DestroyImmediate(node.gameObject));
            _lines.Remove(line);
            Destroy(_lineRenderers[line.lineData.Id].gameObject);
            _lineRenderers        .Remove(line.lineData.Id);
        }

        public void SetRouteEditMode(RouteCreator.CircuitLineController  line, bool status)
        {
            var count = _lines.Where(route => route.EditionStatus).Count();
            // When no line is in edit mode, the given line takes the given status. Does nothing
            // when more than one is. With exactly one, that line is switched off and the given
            // line takes its place.
            if (count == 0)
            {
                line.EditionStatus = status;
                return;
            }
            if (count > 1) 
            {
                Debug.LogError("Only one route can be edited at a time");
                return;
            }
            
            if (count == 1)
            {
                // In the one-line case the given line always ends in edit mode, even when status
                // is false. For example, passing false while another line is being edited switches
                // that other line off and this one on.
                if (_lines.Find(found => found.EditionStatus) != line)
                {
                    _lines.Find(route => route.EditionStatus).EditionStatus = false;
                }
                line.EditionStatus = true;
            }
        }
        
        //doesnt affect reordering
        public void CreateCircuitLineNode(RouteCreator.CircuitLineController line ,Vector3 pos)
        {
            // Nodes are only added to a line that is in edit mode.
            if (line.EditionStatus == true)
            {
                line.CreateCircuitLineNode(pos);
                if (line.lineData.nodes.nodeCount > 1)
                {
                    // Once the line has two or more nodes, the newest node, the last one, gets its
                    // UI transform set.
                    line.lineData.nodes[line.lineData.nodes.Count()-1].SetNodeUITransform();
                }
                
            }
            else
            {
                Debug.LogError("Route is not in edition mode");
            }
        }

        public void AllSelectedRouteNodesPartOfRenderPath()
        {
            // Needs a selected node whose line exists. Otherwise GetSelectedLine returns null and
            // this throws NullReferenceException.
            foreach (var setting in GetSelectedLine().lineData.nodes)
            {
                setting.IsPartOfLineRenderPath = true;
            }
        }
        

        public void AllNodesPartOfRenderPath(RouteCreator.CircuitLineController line)
        {
            foreach (var setting in line.lineData.nodes)
            {
                setting.IsPartOfLineRenderPath = true;
            }
        }
        
        public void Update()
        {
            if (ObjectUtil.IsNotNull(_selectedNode))
            {
                //this prevents the SerializableSetting from being updated every frame
                if (_selectedNode.gameObject.transform.position != _selectedNode.Nodepos)
                {
                    _selectedNodeMoving = true;
                }
                // The commit happens on the frame the left button is released, only after movement
                // was seen and not while a new line is being created.
                if (_selectedNodeMoving && Input.GetMouseButtonUp(0) && !_underInitCreationLine)
                {
                    // Storing the position also ends the mismatch that marks the node as moving.
                    _selectedNode.Nodepos               = _selectedNode.transform.position;
                    if (!_selectedNode.IsPartOfLineRenderPath) 
                    {
                        _selectedNode.IsPartOfLineRenderPath = true;
                    }
                    
                    // Every node of the line becomes part of the render path before the node list
                    // is marked dirty and the line is rebuilt as closed.
                    AllSelectedRouteNodesPartOfRenderPath();
                    GetSelectedLine().lineData.nodes.SetDirty();
                    GetSelectedLine().OnLineClosed();
                    
                    _selectedNodeMoving = false;
                    _selectedNode.SetNodeUIClickable(true);
                }
            }
            if (ObjectUtil.IsNotNull(_cam))
            {
                // Renderers refresh once, on the first frame the camera is still after moving. If
                // it moves in frame 1 and stays put in frame 2, the refresh runs in frame 2 and
                // then _isCameraMoving goes false.
                if (_isCameraMoving && _lasCamPos == _cam.transform.position)
                {
                    _lines.ForEach(route =>
                    {
                        if (ObjectUtil.IsNotNull(route._floorPath))
                        {
                            route.LineRendererTMModeSet();
                        }
                    });
                    
                }
                // Updated after the check, so each frame compares against the previous frame's
                // position.
                _isCameraMoving = _lasCamPos != _cam.transform.position;
                _lasCamPos = _cam.transform.position;
            }
        }

        #endregion

        #region  Scene service logic interfacing
        public void InitializeInScene()
        {
            //this must go here cuz the camera gets assigned on scene init.
            _cam = _logicCamera.MainCamera.GetComponentInChildren<Camera>();
            
            
            // Each line is put into edit mode so InitializeCircuitLineNode can rebuild its nodes
            // from the serialized settings, and it leaves edit mode afterwards.
            for (int i = 0; i < _lines.Count; i++)
            {
                //autoform always when entering TM scene
                _lines[i].EditionStatus = true;
                foreach (RouteCreator.Settings setting in _lines[i].lineData.nodeSettingsSerializable)
                {
                    _lines[i].InitializeCircuitLineNode(
                        setting.Nodepos, 
                        setting.Id,
                        setting.BelongingLineId, 
                        setting);
                }
                
                //if loading old prefs, for backwards compatibility
                var allSettingsFalse = _lines[i].lineData.nodeSettingsSerializable.All(node => !node.IsPartOfLineRenderPath);
                if (allSettingsFalse)
                {
                    AllNodesPartOfRenderPath(_lines[i]);
                    _lines[i].lineData.nodes.SetDirty();
                }
                // The flag is true only while EditionStatus is being set to false and is cleared
                // right after.
                _lines[i]._isRouteSetFromSerialized = !allSettingsFalse;
                _lines[i].EditionStatus             = false;
                _lines[i]._isRouteSetFromSerialized = false;
                // Needs a renderer entry for every line, or the lookup throws
                // KeyNotFoundException.
                SetLineRendererColor(_lines[i], _lines[i].lineData.LineColor);
            }
        }
        #endregion
        
        /// <summary>
        /// A node is inner when its index is neither 0 nor the last one. In a 4-node line, indices
        /// 1 and 2 are inner.
        /// </summary>
        public bool IsSelectedNodeInner()
        {
            var lastIndex  = GetSelectedLine().lineData.nodes.nodeCount - 1;
            var firstIndex = 0;
            var nodeId = GetNodeIdFromSelectedNode();
            return nodeId != lastIndex && nodeId != firstIndex;
        }

        public bool IsSelectedNodeTheFirst()
        {
            var firstIndex = 0;
            var nodeId = GetNodeIdFromSelectedNode();
            return nodeId ==  firstIndex;
        }

        public RouteCreator.CircuitLineController GetUnderEditModeLine()
        {
            // Returns null unless exactly one line is in edit mode, whether none or several are.
            if (_lines.Where(route => route.EditionStatus).Count() != 1)
            {
                return null;
            }
            return _lines.Find(found => found.EditionStatus);
        }

        public RouteCreator.CircuitLineController GetLineFromLineId(int routeId)
        {
            return _lines.Find(found => found.lineData.Id == routeId);
        }

        public RouteCreator.CircuitLineController GetSelectedLine()
        {
            return getLineFromSelectedNodeTransform();
        }

        public int GetLineIdFromSelectedNode()
        {
            if (_selectedNode == null)
            {
                Debug.LogError( "No node selected");
                return -1;
            }
            string[] parts = _selectedNode.gameObject.name.Split('_');
            return int.Parse(parts[parts.Length - 1]);
        }
        public int GetNodeIdFromSelectedNode()
        {
            if (_selectedNode == null)
            {
                Debug.LogError( "No node selected");
                return -1;
            }
            string[] parts = _selectedNode.gameObject.name.Split('_');
            // The node index is the second part, so the same x, 3, 2 name gives node 3. A name
            // without an underscore throws IndexOutOfRangeException.
            return int.Parse(parts[1]);
        }
        
        public RouteCreator.CircuitLineController getLineFromSelectedNodeTransform()
        {
            // The name is parsed again for each line the predicate checks. When no node is
            // selected, -1 is looked up and usually nothing matches.
            var route = _lines.Find(found => found.lineData.Id == GetLineIdFromSelectedNode());
            if (route == null)
            {
                route = null;
            }
            return route;
        }

        /// <summary>
        /// Hides UnityEngine.Object.Destroy for GameObject arguments inside this class, so those
        /// calls destroy immediately and ignore null.
        /// </summary>
        public void Destroy(GameObject go)
        {
            if (go != null)
            {
                DestroyImmediate(go);
            }
        }

        public void DebugLogNearestPointAndPercentage(Vector3 point)
        {
            // Uses only the first line and throws when the list is empty.
            _lines[0].DebugLogNearestPointAndPercentage(point);
        }

        public void InsertNodeInPoint(RouteCreator.CircuitLineController frc, Vector3 clickedPoint)
        {
            // Does nothing while an item is selected in the editor scene.
            if (_tmEditorSceneService.IsItemSelected()){ return; }
            frc.EditionStatus = true;
            frc.InsertNodeInPoint(clickedPoint);
            // Edit mode is switched on only for the insertion, so the line ends out of edit mode
            // even if it was in edit mode before.
            frc.EditionStatus = false;
        }
        
        public void ShowPopUp(string title, string subtitle)
        {
            // When the edited line has exactly one node, accepting the dialog sets
            // _underInitCreationLine. The same action is bound to both dialog buttons. Needs a
            // line in edit mode, which is why the caller checks for one first.
            var pressAccept = GetUnderEditModeLine().lineData.nodes.nodeCount == 1 ? 
                (System.Action) ( () => _underInitCreationLine = true ) : () => {};
            _tmRuntimeDialog.ShowDialog(
                title,
                subtitle,
                "",
                pressAccept,
                pressAccept
                );
        }

        public void OnResolveGizmo(IInputMapService inputMapService)
        {
            // Makes the selected node clickable again and turns keyboard and mouse input back on.
            _selectedNode.SetNodeUIClickable(true);
            inputMapService.SetKeyboardMapEnabled(true);
            inputMapService.SetMouseMapEnabled(true);
        }

        public void SetLineRendererColor(RouteCreator.CircuitLineController line, Color color)
        {
            // The renderer and the line's stored data are both updated so the saved color matches
            // what is drawn.
            _lineRenderers[line.lineData.Id]._unityEngineLineRender.material.color = color;
            line.lineData.LineColor = color;
        }

        public void SetLineWidth(RouteCreator.CircuitLineController clc, float width)
        {
            _lineRenderers[clc.lineData.Id]._unityEngineLineRender.startWidth = width;
            _lineRenderers[clc.lineData.Id]._unityEngineLineRender.endWidth = width;
            clc.lineData.LineWidth = width;
        }

        public void SetLineAlpha(RouteCreator.CircuitLineController clc, float alpha)
        {
            // Color is a struct, so the copy is changed and written back. Setting the alpha on the
            // getter's result alone would not change the material.
            var color = _lineRenderers[clc.lineData.Id]._unityEngineLineRender.material.color;
            color.a = alpha;
            _lineRenderers[clc.lineData.Id]._unityEngineLineRender.material.color = color;
            // The full color, alpha included, is stored back into the line data.
            clc.lineData.LineColor = color;
        }

        public float GetLineAlpha(RouteCreator.CircuitLineController clc)
        {
            return _lineRenderers[clc.lineData.Id]._unityEngineLineRender.material.color.a;
        }
        
        public Color GetLineColor(RouteCreator.CircuitLineController clc)
        {
            return _lineRenderers[clc.lineData.Id]._unityEngineLineRender.material.color;
        }
        
        public void DestroyDistanceToNextNodeCanvas()
        {
            if (ObjectUtil.IsNotNull(_distanceToNextNodeCanvasPrefab))
            {
                // Destroyed at once and the reference cleared, so a second call finds nothing to
                // do.
                DestroyImmediate(_distanceToNextNodeCanvasPrefab);
                _distanceToNextNodeCanvasPrefab = null;
            }
        }

    }
}
