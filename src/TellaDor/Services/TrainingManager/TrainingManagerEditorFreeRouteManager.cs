/*
 * Lets a training-exercise editor create, edit, play and delete free routes, and keeps per-route
 * script text and hashes alongside the route list. Zenject calls Construct to bind the route list,
 * then Initialize to inject each route and load its first script, and the scene later calls
 * InitializeInScene to rebuild nodes and characters. Update drives playback, commits dragged nodes
 * on mouse release and refreshes route lines once the camera stops. Most per-node setters act on
 * whichever node `_selectedNode` holds, parsing its ids from the node's GameObject name. The
 * selected node, the route list and the two id-keyed dictionaries are shared state that the other
 * editor services read and write through this component.
 */
namespace TellaDor.Services.TrainingManager
{
    using RouteCreator;
    using global::TrainingManager;
    using MojoSharp.IO;
    using MojoSharp.Parseator.Report;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using UnityEngine;
    using Zenject;

    public class TrainingManagerEditorFreeRouteManager : MonoBehaviour, IInitializable
    {
        #region Injections
        [InjectOptional]
        private readonly TrainingManagerEditorGlobalService trainingManagerGlobalService;
        [InjectOptional]
        private readonly ITrainingManagerEditorSceneService _tmEditorSceneService;
        [InjectOptional]
        private TMRuntimeDialog _tmRuntimeDialog;
        [InjectOptional]
        private IOrchestrator _orchestrator;
        [InjectOptional]
        private ILocalizationService _localizationService;
        [InjectOptional]
        private IAWSCameraService _logicCamera;
        [InjectOptional]
        private FreeRoutesInstaller.FreeRouteSettings _settings;
        #endregion
        #region Variables
        /// <summary>
        /// Set from outside this class. Update compares its transform with its stored NodePos to
        /// detect dragging, and the node-id getters parse its GameObject name.
        /// </summary>
        [HideInInspector]
        public FreeRouteNode _selectedNode;
        /// <summary>
        /// Assigned in Construct from the exercise's FreeRoutes. Creation and deletion add to it
        /// and remove from it.
        /// </summary>
        public List<FreeRouteController> _freeRoutes;
        public DiContainer _container;
        private FreeRouteController.FreeRouteFactory _freeRouteFactory;
        /// <summary>
        /// Latched in Update once the selected node's transform leaves its stored position, and
        /// cleared when the move is committed.
        /// </summary>
        private bool _selectedNodeMoving = false;
        private bool _createFreeRouteNodeOnClick = false;
        [HideInInspector]
        public bool _underInitCreationRoute = false;
        [HideInInspector]
        public int groundLayerMask;
        [HideInInspector]
        public Camera _cam;
        /// <summary>
        /// Camera position from the previous frame. Update compares it with the current one to
        /// detect when the camera has stopped.
        /// </summary>
        private Vector3 _lasCamPos;
        private bool _isCameraMoving = false;
        [HideInInspector]
        public Dictionary<int, string> _routeIdsWithMojoScripts;
        [SerializeField]
        public Dictionary<int, FreeRouteLineRenderer> _lineRenderers;
        #endregion
        #region properties
        public bool CreateFreeRouteNodeOnClick
        {
            get
            {
                return _createFreeRouteNodeOnClick;
            }
            set
            {
                // The setter may refuse to turn creation off, so reading the property back can
                // still give true after assigning false.
                ConditionalCreateNodeOnClickSet(value);
            }
        }
        /// <summary>
        /// True when `go` is the GameObject of an extra character on any route. Routes whose
        /// extraChars is null are skipped rather than dereferenced.
        /// </summary>
        public bool isRouteExtraChar(GameObject go)
        {
            return _freeRoutes
                .Where(route => ObjectUtil.IsNotNull(route.extraChars))
                .Any(route => route.extraChars.Select(el => el.gameObject).Contains(go));
        }
        #endregion
        /// <summary>
        /// Zenject runs this injection method before Initialize, so `_freeRoutes` is already bound
        /// when Initialize walks it. It also registers this manager on the global service so other
        /// services can reach it.
        /// </summary>
        [Inject]
        private void Construct(DiContainer container, FreeRouteController.FreeRouteFactory freeRouteFactory)
        {
            _container = container;
            _freeRouteFactory = freeRouteFactory;
            _freeRoutes = trainingManagerGlobalService.Exercise.TrainingManagerExercise.FreeRoutes;
            trainingManagerGlobalService.TMFreeRouteManager = this;
        }

        public void Initialize()
        {
            var methodsGroundLayerMask = LayerMask.NameToLayer("P_Ground");
            var sandLayerMask = LayerMask.NameToLayer("P_SandTerrain");
            var terrainLayerMask = LayerMask.NameToLayer("P_GroundTerrain");
            // Each layer index becomes one bit, for example layers 8, 9 and 10 give 0x700. Physics
            // queries can then hit any of the three grounds.
            groundLayerMask = 1 << methodsGroundLayerMask | 1 << sandLayerMask | 1 << terrainLayerMask;

            _routeIdsWithMojoScripts = new Dictionary<int, string>();
            _lineRenderers = new Dictionary<int, FreeRouteLineRenderer>();
            for (int i = 0; i < _freeRoutes.Count; i++)
            {
                // Each route is injected before its own Initialize is called, so its dependencies
                // are in place when it initializes.
                _container.Inject(_freeRoutes[i]);
                _freeRoutes[i].Initialize();

                var path = Path.GetFileName(trainingManagerGlobalService.ExercisePath);
                // Only the first script of a route is read. Its text is stored under the route id,
                // and its hash is recorded so later saves can be compared.
                if (_freeRoutes[i].routeData.Scripts.Count > 0)
                {
                    var firstScript = _freeRoutes[i].routeData.Scripts.ElementAt(0);
                    var text = FileIO.ReadScript(path, firstScript.FileName);
                    UpdateMojoScriptsInManager(_freeRoutes[i], text);
                    ScriptLastHashes[_freeRoutes[i].routeData.id] = ScriptHashChecker.StringHashCode(FileIO.PathTo(path, firstScript.FileName));
                }
            }
        }

        /// <summary>
        /// Backs CreateFreeRouteNodeOnClick. Turning creation off is refused while the single route
        /// in edit mode has fewer than two nodes.
        /// </summary>
        private void ConditionalCreateNodeOnClickSet(bool value)
        {
            _createFreeRouteNodeOnClick = value;
            if (!_createFreeRouteNodeOnClick)
            {
                var route = GetUnderEditModeRoute();
                // A route with fewer than two nodes cannot be closed, so the flag is forced back
                // to true after the popup. If no route, or more than one, is in edit mode, `route`
                // is null and creation simply switches off.
                if (route != null && route.routeData.nodes.NodeCount < 2)
                {
                    string cantCloseRouteHeaderLocKey = _localizationService.Get("hud_not_available_title");
                    string cantCloseRouteHeaderSubTitle = _localizationService.Get("locution_1931");
                    ShowPopUp(cantCloseRouteHeaderLocKey, cantCloseRouteHeaderSubTitle);
                    _createFreeRouteNodeOnClick = true;
                    return;
                }
                else
                {
                    _createFreeRouteNodeOnClick = false;
                    if (route != null)
                    {
                        route.EditionStatus = false;
                    }
                }
            }
        }

        #region UnityThreadTrigger
        /// <summary>
        /// Unity editor gizmo callback. Routes are drawn only once they have at least two nodes,
        /// because a path needs two points.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (_freeRoutes != null && _freeRoutes.Count() > 0) {
                _freeRoutes.ForEach(fr =>
                {
                    if (fr.routeData.nodes.NodeCount >= 2)
                    {
                        fr.OnDrawGizmos();
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// Marks the manager as mid-creation, builds the route from the factory at the clicked
        /// point, adds it to the list and prepares the visuals of its first node.
        /// </summary>
        public void CreateFreeRoute(Vector3 initPos)
        {
            _underInitCreationRoute = true;
            var route = _freeRouteFactory.Create(initPos);
            route.InitCreatedFromFactoryFreeRoute(initPos);
            _freeRoutes.Add(route);
            route.routeData.nodes[0].SetNodeSprites();
            route.routeData.nodes[0].MoveUp();
            route.routeData.nodes[0].SizeSet();
        }

        /// <summary>
        /// Tries baseName_0, baseName_1 and so on, up to baseName_n for n routes. The n routes can
        /// hold at most n of these n+1 names, so one of them is free and is returned.
        /// </summary>
        public string GenerateName()
        {
            var baseName = _settings.routeDefaultSettings.baseName;
            for (int i = 0; i <= _freeRoutes.Count; i++)
            {
                var name = baseName + "_" + i;
                if (CanUseName(name))
                {
                    return name;
                }
            }
            return baseName;
        }

        /// <summary>
        /// Exact, case-sensitive comparison against the name of every route currently in the list.
        /// </summary>
        bool CanUseName(string name)
        {
            foreach (FreeRouteController route in _freeRoutes)
            {
                if (route.routeData.name.Equals(name))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs only after the delete dialog is confirmed. `Destroy` here resolves to this class's
        /// own Destroy(GameObject), which uses DestroyImmediate and skips null objects.
        /// </summary>
        private void DeleteConfirm(FreeRouteController frc)
        {
            Destroy(frc.character.gameObject);
            frc.routeData.nodes.ForEach(node =>
            {
                UnityEngine.Object.DestroyImmediate(node.gameObject);
            });
            foreach (var script in frc.routeData.Scripts)
            {
                // Script files are only queued on the global service here. They are removed from
                // disk later, not immediately.
                trainingManagerGlobalService.AddScriptToRemove(script.FileName);
            }
            _routeIdsWithMojoScripts.Remove(frc.routeData.id);
            ScriptLastHashes.Remove(frc.routeData.id);
            _freeRoutes.Remove(frc);
            // The line renderer is looked up before its dictionary entry is removed, because the
            // id is needed to find it.
            Destroy(_lineRenderers[frc.routeData.id].gameObject);
            _lineRenderers.Remove(frc.routeData.id);
            if (frc.routeData.extraEntities)
            {
                frc.DestroyExtraEntities();
            }
        }

        public void ShowDialog(string title, string subtitle, string content, Action confirm, Action cancel) {
            _tmRuntimeDialog.ShowDialog(title, subtitle, content, confirm, cancel);
        }

        /// <summary>
        /// Asks for confirmation before DeleteConfirm runs. The second localized text goes into the
        /// dialog's subtitle slot, and the content slot is left empty.
        /// </summary>
        public void DeleteFreeRoute(FreeRouteController frc)
        {
            var title = _localizationService.Get("locution_1932");
            var content = _localizationService.Get("locution_1933");
            Action confirm = () => {
                DeleteConfirm(frc);
            };
           
            ShowDialog(title, content, "", confirm, _tmRuntimeDialog.Close);
        }

        /// <summary>
        /// Nodes are added only while the route is in edit mode; otherwise an error is logged and
        /// nothing changes. Once the route has two or more nodes, the last node in the list gets
        /// its UI transform set.
        /// </summary>
        public void CreateFreeRouteNode(FreeRouteController freeRoute, Vector3 pos)
        {
            if (freeRoute.EditionStatus)
            {
                freeRoute.CreateFreeRouteNode(pos);
                if (freeRoute.routeData.nodes.NodeCount > 1)
                {
                    freeRoute.routeData.nodes[freeRoute.routeData.nodes.NodeCount - 1].SetNodeUITransform();
                }
            }
            else
            {
                Debug.LogError("Route is not in edition mode");
            }
        }

        /// <summary>
        /// Requires a selected node, because the route is found by parsing the selected node's
        /// name.
        /// </summary>
        public void AllSelectedRouteNodesPartOfRenderPath()
        {
            var route = GetSelectedRoute();

            foreach (var nodeElem in route.routeData.nodes)
            {
                nodeElem.IsPartOfLineRenderPath = true;
            }
        }

        public void AllNodesPartOfRenderPath(FreeRouteController frc)
        {
            foreach (var node in frc.routeData.nodes)
            {
                node.IsPartOfLineRenderPath = true;
            }
        }

        /// <summary>
        /// Runs every frame in three independent steps: route playback, committing a dragged node,
        /// and refreshing route lines after the camera moves.
        /// </summary>
        public void Update()
        {
            if(_freeRoutes != null) {
                // ToList takes a snapshot, so a route's Update can change the list without
                // breaking the enumeration.
                _freeRoutes.Where(fr => fr.IsPlaying).ToList().ForEach(fr => { fr.Update(); });
                if (_freeRoutes.Any(fr => fr.extraCharsNeedUpdate))
                {
                    // Routes that are stopped but still flagged get their extra characters updated
                    // by the stop-time path instead.
                    _freeRoutes.Where(fr => !fr.IsPlaying && fr.extraCharsNeedUpdate).ToList().ForEach(fr => { fr.ExtraCharsOnrouteStopUpdate(); });
                }
            }

            if (ObjectUtil.IsNotNull(_selectedNode))
            {
                if (_selectedNode.gameObject.transform.position != _selectedNode.NodePos)
                {
                    _selectedNodeMoving = true;
                }

                // The drag is committed only on release of the left mouse button, and not while a
                // route is still being created.
                if (_selectedNodeMoving && Input.GetMouseButtonUp(0) && !_underInitCreationRoute)
                {
                    // The node's stored position is taken from where the drag left it. The whole
                    // route is then marked as part of the render path and closed, so the line is
                    // redrawn.
                    _selectedNode.NodePos = _selectedNode.transform.position;
                    if (!_selectedNode.IsPartOfLineRenderPath)
                    {
                        _selectedNode.IsPartOfLineRenderPath = true;
                    }

                    AllSelectedRouteNodesPartOfRenderPath();
                    GetSelectedRoute().OnRouteClosed();
                    _selectedNodeMoving = false;
                    _selectedNode.SetNodeUIClickable(true);
                }
            }

            if (ObjectUtil.IsNotNull(_cam))
            {
                // Lines are refreshed on the first frame the camera stands still after moving. For
                // example, if the camera moves on frame 1 the flag becomes true, and if it is
                // unchanged on frame 2 the lines refresh and the flag drops back to false, so they
                // refresh once per stop.
                if (_isCameraMoving && _lasCamPos == _cam.transform.position)
                {
                    _freeRoutes.ForEach(route => { if (ObjectUtil.IsNotNull(route.floorPath)) route.RouteLineRendererSet(); });
                }
                _isCameraMoving = _lasCamPos != _cam.transform.position ? true : false;
                _lasCamPos = _cam.transform.position;
            }
        }

        /// <summary>
        /// Must run after Initialize and after the camera service is available. It rebuilds every
        /// route's nodes, main character and extra characters from their serialized data.
        /// </summary>
        public void InitializeInScene()
        {
            _cam = _logicCamera.MainCamera.GetComponentInChildren<Camera>();
            
            for (int j = 0; j < _freeRoutes.Count; j++)
            {

                // The route is held in edit status while its nodes are rebuilt from serialized
                // settings, and edit status is cleared again before its character is placed.
                _freeRoutes[j].EditionStatus = true;
                foreach (FreeRouteNode.Settings node in _freeRoutes[j].routeData.nodeSettingsSerializable)
                {
                    _freeRoutes[j].InitializeFreeRouteNode(node.NodePos, node.Id, node.BelongingRouteId, node);
                }

                // If any serialized node was saved outside the render path, all nodes are marked
                // as inside it and the node collection is flagged dirty.
                bool freeRouteSetFromSerialized = _freeRoutes[j].routeData.nodeSettingsSerializable.Any(node => !node.IsPartOfLineRenderPath);
                if (freeRouteSetFromSerialized)
                {
                    AllNodesPartOfRenderPath(_freeRoutes[j]);
                    _freeRoutes[j].routeData.nodes.SetDirty();
                }

                string entityName = _freeRoutes[j].routeData.prefab;
                _freeRoutes[j].InstantiateByName(entityName, null);
               
                // isRouteSetFromSerialized is true only for the SetCharacterInitPosAndRot call
                // when every saved node was already in the render path. It is reset to false
                // straight after.
                _freeRoutes[j].isRouteSetFromSerialized = !freeRouteSetFromSerialized;
                _freeRoutes[j].EditionStatus = false;
                _freeRoutes[j].SetCharacterInitPosAndRot(null);
                _freeRoutes[j].isRouteSetFromSerialized = false;
                
                if (_freeRoutes[j].routeData.extraEntities)
                {
                    // The array is sized from the route's own count of needed extra entities
                    // before those characters are instantiated.
                    _freeRoutes[j].extraChars = new FreeRouteCharacter[_freeRoutes[j].NumOfExtraEntitiesNeeded()];
                    _freeRoutes[j].ExtraCharactersInstiate(null);
                }
            }
        }

        /// <summary>
        /// Inner means neither the first nor the last node. With 4 nodes, ids 1 and 2 are inner,
        /// and 0 and 3 are not.
        /// </summary>
        public bool IsSelectedNodeInner()
        {
            int numOfNodes = GetSelectedRoute().routeData.nodes.NodeCount;
            int nodeId = GetNodeIdFromSelectedNode();
            return nodeId != numOfNodes - 1 && nodeId != 0;
        }

        public bool IsSelectedNodeTheFirst()
        {
            int nodeId = GetNodeIdFromSelectedNode();
            return nodeId == 0 ? true : false;
        }

        /// <summary>
        /// Returns a route only when exactly one route is in edit mode. With none, or with two or
        /// more, it returns null.
        /// </summary>
        public FreeRouteController GetUnderEditModeRoute()
        {
            return _freeRoutes.Where(route => route.EditionStatus).Count() == 1 ? _freeRoutes.Find(route => route.EditionStatus) : null;
        }

        public FreeRouteController GetFrcFromRouteId(int routeId)
        {
            return _freeRoutes.Find(x => x.routeData.id == routeId);
        }

        public FreeRouteController GetSelectedRoute()
        {
            return GetFrcFromSelectedNodeTransform();
        }

        /// <summary>
        /// The route id is the last '_'-separated part of the selected node's GameObject name. For
        /// example, "X_3_7" gives 7. It returns -1 when no node is selected.
        /// </summary>
        public int GetRouteIdFromSelectedNode()
        {
            if (_selectedNode == null)
            {
                Debug.LogError("No node selected");
                return -1;
            }
            string[] nodeNameSplit = _selectedNode.gameObject.name.Split('_');
            return int.Parse(nodeNameSplit[nodeNameSplit.Length - 1]);
        }

        /// <summary>
        /// The node id is the second '_'-separated part of the name, so "X_3_7" gives 3. A name
        /// with no underscore throws IndexOutOfRangeException, and a non-numeric part throws
        /// FormatException.
        /// </summary>
        public int GetNodeIdFromSelectedNode()
        {
            if (_selectedNode == null)
            {
                Debug.LogError("No node selected");
                return -1;
            }
            return int.Parse(_selectedNode.gameObject.name.Split('_')[1]);  
        }

        public FreeRouteController GetFrcFromSelectedNodeTransform()
        {
            // The predicate calls GetRouteIdFromSelectedNode, so the selected node's name is
            // parsed again for each route checked. The result is null if no route matches.
            var route = _freeRoutes.Find(fr => fr.routeData.id == GetRouteIdFromSelectedNode());
            route = route == null ? null : route;
            return route;
        }

        public void SetRouteName(FreeRouteController frc, string name)
        {
            frc.SetRouteName(name);
        }

        public void SetEntity(FreeRouteController frc, string entity)
        {
            frc.SetEntity(entity);
        }

        /// <summary>
        /// This and the following node-level setters apply the value to the currently selected
        /// node's id on `frc`, so a node must be selected first.
        /// </summary>
        public void SetLights(FreeRouteController frc, bool value)
        {
            int nodeId = GetNodeIdFromSelectedNode();
            frc.SetLights(nodeId, value);
        }

        public void SetBackwardsLights(FreeRouteController frc, bool value)
        {
            int nodeId = GetNodeIdFromSelectedNode();
            frc.SetBackwardsLights(nodeId, value);
        }

        public void SetBlinkerLights(FreeRouteController frc, int value)
        {
            int nodeId = GetNodeIdFromSelectedNode();
            frc.SetBlinkerLights(nodeId, value);
        }

        public void SetBackwards(FreeRouteController frc, bool value)
        {
            int nodeId = GetNodeIdFromSelectedNode();
            frc.SetBackwards(nodeId, value);
        }

        public void SetForceSpeedBool(FreeRouteController frc, bool value)
        {
            int nodeId = GetNodeIdFromSelectedNode();
            frc.SetForceSpeedBool(nodeId, value);
        }

        /// <summary>
        /// Speed-related changes rebuild the extra entities when they are enabled, so the extra
        /// characters follow the new profile.
        /// </summary>
        public void SetForcedSpeed(FreeRouteController frc, float speed)
        {
            int nodeId = GetNodeIdFromSelectedNode();
            frc.SetForcedSpeed(nodeId, speed);
            if (frc.routeData.extraEntities)
            {
                frc.SetExtraEntitiesForTMModePlayRoute();
            }
        }

        public void SetInitialSpeed(FreeRouteController frc, float speed)
        {
            frc.routeData.initialSpeed = speed;
            if (frc.routeData.extraEntities)
            {
                frc.SetExtraEntitiesForTMModePlayRoute();
            }
        }

        public void SetMaxSpeed(FreeRouteController frc, float speed)
        {
            int nodeId = GetNodeIdFromSelectedNode();
            frc.SetMaxSpeed(nodeId, speed);
            if (frc.routeData.extraEntities)
            {
                frc.SetExtraEntitiesForTMModePlayRoute();
            }
        }

        public void SetAcceleration(FreeRouteController frc, float accel)
        {
            int nodeId = GetNodeIdFromSelectedNode();
            frc.SetAcceleration(nodeId, accel);
            if (frc.routeData.extraEntities)
            {
                frc.SetExtraEntitiesForTMModePlayRoute();
            }
        }

        public void SetBrakeIntensity(FreeRouteController frc, float brake)
        {
            int nodeId = GetNodeIdFromSelectedNode();
            frc.SetBrakeIntensity(nodeId, brake);
        }

        public void SetLoop(FreeRouteController frc, bool value)
        {
            frc.routeData.loop = value;
        }

        public void SetChased(FreeRouteController frc, bool value)
        {
            frc.routeData.chased = value;
        }

        public void SetExtraEntitiesRandomize(FreeRouteController frc, bool value)
        {
            frc.routeData.extraEntityRandomize = value;
             
            if (value == true)
            {
                // When randomizing, the entity is drawn from the character's type. The randomize
                // list is used only for vehicles, and 0 is passed otherwise.
                var entityName = frc.GetRandomEntityName(frc.character.type,
                frc.character.isVehicle ? frc.routeData.extraEntitiesRandomizeList : 0);
                frc.SetEntity(entityName);
                frc.SetExtraEntitiesForTMModePlayRoute();
            }
            else
            {
                // When not randomizing, the entity reverts to the first character option whose
                // Item2 matches the default free-route entity type, using its Item1 as the name.
                var entityName = _settings.characterOptions.FirstOrDefault(entity => entity.Value.Item2 == _settings.routeDefaultSettings.FreeRouteEntityType).Value.Item1;
                frc.SetEntity(entityName);
            }
        }

        public void SetExtraEntitiesSecRandomizePercentage(FreeRouteController frc, int value)
        {
            frc.routeData.extraEntitySecRandomizePercentage = value;
        }

        public void SetExtraEntity(FreeRouteController frc, bool value)
        {
            frc.routeData.extraEntities = value;
            if (value)
            {
                frc.SetExtraEntitiesForTMModePlayRoute();
            }
        }

        public void SetExtraEntitySeconds(FreeRouteController frc, float seconds)
        {
            // The extra entities are rebuilt only when the number of seconds actually changes.
            if (frc.routeData.extraEntitySeconds != seconds)
            {
                frc.routeData.extraEntitySeconds = seconds;
                frc.SetExtraEntitiesForTMModePlayRoute();
            }
        }

        public void SetExtraEntitiesRandomizationListOption(FreeRouteController frc, int value)
        {
           // The int from the UI is compared with the stored enum as an int, then cast to
           // RandomVehicleList. A new random entity is picked only when the list changes.
           if ((int)frc.routeData.extraEntitiesRandomizeList != value)
           {
                frc.routeData.extraEntitiesRandomizeList = (RandomVehicleList)value;
                var entityName = frc.GetRandomEntityName(frc.character.type,
                frc.character.isVehicle ? frc.routeData.extraEntitiesRandomizeList : 0);
                frc.SetEntity(entityName);
           }
        }

        public void SetPassive(FreeRouteController frc, bool value)
        {
            int nodeId = GetNodeIdFromSelectedNode();
            frc.SetPassive(nodeId, value);
        }

        /// <summary>
        /// Overload that this class's own calls to Destroy(GameObject) resolve to. It destroys
        /// immediately and ignores null.
        /// </summary>
        public void Destroy(GameObject go)
        {
            if (go != null)
            {
                DestroyImmediate(go);
            }
        }

        /// <summary>
        /// Copies the data of the previous node onto the selected one but keeps the selected node's
        /// own position. It uses the node id as the list index, so the selected node must not be
        /// node 0.
        /// </summary>
        public void SetSelectedDataAsPreviousNode()
        {
            int nodeId = GetNodeIdFromSelectedNode();
            FreeRouteController route = GetFrcFromSelectedNodeTransform();
            Vector3 pos = route.routeData.nodes[nodeId].NodePos;
            route.routeData.nodes[nodeId].Clone(route.routeData.nodes[nodeId - 1], pos);
        }

        public void SaveFreeRouteScripts()
        {
            // An open free-route options panel is torn down together with its EditFreeRoutesCanvas
            // before saving.
            if (_tmEditorSceneService.ItemOptionsPanel != null && _tmEditorSceneService.ItemOptionsPanel is FreeRoutePanelController)
            {
                UnityEngine.Object.DestroyImmediate(_tmEditorSceneService.ItemOptionsPanel.GetComponentInParent<EditFreeRoutesCanvas>().gameObject);
            }
            if (_freeRoutes.Count > 0)
            {
                var path = Path.GetFileName(trainingManagerGlobalService.ExercisePath);
                // Iterates over a copy of the keys, because entries are removed inside the loop
                // and changing a Dictionary while enumerating it throws InvalidOperationException.
                foreach (int routeId in _routeIdsWithMojoScripts.Keys.ToList())
                {
                    var route = GetFrcFromRouteId(routeId);
                    if (route.routeData.Scripts.Count > 0)
                    {
                        foreach (var script in route.routeData.Scripts)
                        {
                            // Each script file of the route receives the same stored text, and the
                            // hash is recomputed right after each write.
                            FileIO.WriteScript(_routeIdsWithMojoScripts[routeId], path, script.FileName);
                            ScriptLastHashes[routeId] = ScriptHashChecker.StringHashCode(FileIO.PathTo(path, script.FileName));
                        }
                    }
                    else
                    {
                        // A route that has no scripts any more loses both its stored text and its
                        // hash.
                        _routeIdsWithMojoScripts.Remove(routeId);
                        ScriptLastHashes.Remove(routeId);
                    }
                }
            }
        }

        public void DebugLogNearestPointAndPercentage(Vector3 point)
        {
            // Acts only on the first route, so the list must not be empty.
            _freeRoutes[0].DebugLogNearestPointAndPercentage(point);
        }

        public void InsertNodeInPoint(FreeRouteController frc, Vector3 clickedPoint)
        {
            // Nodes are inserted only when no other editor item is selected. Edit status is
            // switched on just for the insert and then cleared.
            if (!_tmEditorSceneService.IsItemSelected())
            {
                frc.EditionStatus = true;
                frc.InsertNodeInPoint(clickedPoint);
                frc.EditionStatus = false;
            }
        }

        public void ShowPopUp(string title, string subtitle)
        {
            // Informational dialog: the confirm action does nothing, and the cancel action closes
            // the dialog.
            _tmRuntimeDialog.ShowDialog(title, subtitle, "", () => { }, _tmRuntimeDialog.Close);
        }

        /// <summary>
        /// Restores node clicking and both input maps after a gizmo move ends. When the first or
        /// second node moved, the character's initial position and rotation are recomputed.
        /// </summary>
        public void OnResolveGizmo(IInputMapService inputMapService)
        {
            _selectedNode.SetNodeUIClickable(true);
            inputMapService.SetKeyboardMapEnabled(true);
            inputMapService.SetMouseMapEnabled(true);
            if (_selectedNode.Id == 0 || _selectedNode.Id == 1)
            {
                GetSelectedRoute().SetCharacterInitPosAndRot(null);
            }
        }

        public void SetRouteLineRendererEnabled(FreeRouteController frc, bool enabled)
        {
            // Hiding only fades the line to alpha 0.2 and does not disable the renderer.
            float alpha = enabled == true ? 1f : 0.2f;
            var color = _lineRenderers[frc.routeData.id]._unityEngineLineRender.material.color;
            color.a = alpha;
            // Color is a struct, so the changed copy has to be written back to the material for
            // the change to take effect.
            _lineRenderers[frc.routeData.id]._unityEngineLineRender.material.color = color;
        }

        /// <summary>
        /// Counts matches in the exercise's FreeRoutes. It is true only when exactly one route has
        /// the name, so a name that no route uses also gives false.
        /// </summary>
        public bool Unique(string name)
        {
            int count = 0;
            var routes = trainingManagerGlobalService.Exercise.TrainingManagerExercise.FreeRoutes;
            foreach (FreeRouteController route in routes) if (route.routeData.name.Equals(name)) count++;
            return (count == 1) ? true : false;
        }

        public bool IsScriptsCodeOK()
        {
            // Empty script texts are skipped. Any other stored text that produces a parse error
            // fails the check.
            foreach (var script in _routeIdsWithMojoScripts.Values)
                if (script != string.Empty)
                {
                    if (ParseReporter.Report(script).GetAllErrors().Count > 0)
                        return false;
                }
                
            return true;
        }

        /// <summary>
        /// Checks names before scripts, so duplicate names return 14 even when a script also fails.
        /// It returns 23 for script errors and 0 when both checks pass.
        /// </summary>
        public int Validate()
        {
            var routes = trainingManagerGlobalService.Exercise.TrainingManagerExercise.FreeRoutes;
            foreach (FreeRouteController route in routes)
                if (!Unique(route.routeData.name))
                    return 14;

            if(!IsScriptsCodeOK())
                return 23;
            
            return 0;
        }

        string getFirstRouteNameFromScript(string script)
        {
            // Finds the route by matching script text, so when two routes hold identical text, the
            // first dictionary entry wins. First throws if no entry matches.
            var routeId = _routeIdsWithMojoScripts.First(route => route.Value == script).Key;
            var routeName = _freeRoutes.FirstOrDefault(route => route.routeData.id == routeId).routeData.name;
            if (string.IsNullOrEmpty(routeName))
            {
                Debug.LogError($"Unexpected error, did not find route for script: {script}, and routeId: {routeId}");
            }
            return routeName;
        }

        /// <summary>
        /// Uses the same scan as IsScriptsCodeOK but returns the name of the route owning the first
        /// failing script. It returns an empty string when none fails.
        /// </summary>
        public string FirstWrongItem()
        {
            foreach (string script in _routeIdsWithMojoScripts.Values)
                if (script != string.Empty)
                {
                    if (ParseReporter.Report(script).GetAllErrors().Count > 0)
                        return getFirstRouteNameFromScript(script);
                }
            return string.Empty;
        }

        #region Scripting
        public void UpdateMojoScriptsInManager(FreeRouteController route, string script)
        {
            string hooKName = "OnHit";
            // The script's file name is built from the base name, the route id and the hook name.
            // For example, base "R" and id 3 give "R_3_OnHit".
            var scriptName = $"{_settings.routeDefaultSettings.baseName}_{route.routeData.id}_{hooKName}";
            var path = Path.GetFileName(trainingManagerGlobalService.ExercisePath);
            var TMscript = new TMScript(){MethodName = hooKName, FileName = scriptName, Folder = path};
            route.routeData.Scripts.AddWithCheck(TMscript);
            // The route's script text is stored under its id, replacing any earlier text for that
            // route.
            _routeIdsWithMojoScripts[route.routeData.id] = script;
        }

        /// <summary>
        /// Maps a route id to the value ScriptHashChecker.StringHashCode returns for its script
        /// path. It is initialized here, so Initialize can fill it right away.
        /// </summary>
        public Dictionary<int, string> ScriptLastHashes
        {
            get;
            set;
        } = new Dictionary<int, string>();
        #endregion
    }
}
