/*
 * Runs the in-scene editor for building training exercises. Initialization points a 2D camera 40
 * units above the configured spawn point, hooks ground clicks, and creates the command manager and
 * the three hidden transform gizmos. Clicks then go to one of several modes: repeat placement of a
 * pending item, adding nodes to a free route or circuit line, or opening the add-item panel. Move,
 * rotate and scale edits are committed as commands holding before and after values, so undo and
 * redo can replay them. Update polls input each frame: the main action ends the placement modes
 * and commits any open gizmo edit, and the undo and redo keys call the guarded Undo and Redo. The
 * pending-placement flag, the mode flags kept in the route and line managers, and GizmoShowing
 * decide what each click and key does.
 */
using System.Collections;
using System.Collections.Generic;
using TrainingManager;
using TMPro;
using TMCommand;
using RouteCreator;
using UnityEngine;
using UnityEngine.Networking;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    public class TrainingManagerEditorSceneService : MonoService, ITrainingManagerEditorSceneService
    {
        // Context
        [Inject] private ITrainingManagerEditorGlobalService _trainingManagerGlobalService;

        [Inject] private IContextService _context;
        [Inject] private ISpawnPointService _spawnPointService;

        [Inject] private IAWSCameraService _trainingManagerCameraService;

        [Inject] private IRegistryService _registryService;

        [Inject] private IGUIService _guiService;

        [Inject] private IOrchestrator _orchestrator;

        [Inject] private IInputService _inputService;
        [Inject] private IInputMapService _inputMapService;

        [Inject] private TMRuntimeMenu _tmRuntimeMenu;
        [Inject] private global::TrainingManager.TMInputToEntitiesManager _tmInputToEntitiesManager;

        [Inject] private DiContainer container;

        [Inject] private AddItemController _addItemController;

        [SerializeField] private RouteCreatorManager routeCreator;

        [SerializeField] private ItemCreatorManager itemCreator;

        [Inject] IGameObjectCreationService gameObjectCreationService;

        public GameObject SpawnPointPrefab => itemCreator.GetPrefab(TMItemType.SpawnPoint);

        public GameObject TriggerPrefab => itemCreator.GetPrefab(TMItemType.Trigger);

        public GameObject PalletPrefab => itemCreator.GetPrefab(TMItemType.Pallet);

        /// <summary>
        /// The free-route click mode lives on this manager, and the property below only forwards to
        /// it.
        /// </summary>
        [Inject(Optional = true)]
        private TrainingManagerEditorFreeRouteManager _frManager;

        private bool createFreeRouteNodeOnClick
        {
            get => _frManager.CreateFreeRouteNodeOnClick;
            set => _frManager.CreateFreeRouteNodeOnClick = value;
        }

        [Inject(Optional = true)]
        private TrainingManagerEditorCircuitLinesManager _lineManager;

        /// <summary>
        /// Forwards to the line manager, so the circuit-line click mode is kept there rather than
        /// in this service.
        /// </summary>
        private bool createCircuitLineNodeOnclick
        {
            get => _lineManager.createCircuitLineNodeOnclick;
            set => _lineManager.createCircuitLineNodeOnclick = value;
        }

        private TrainingManagerEditorGlobalService _tmGlobalService;

        private TrainingManagerEditorCameraService _tmCameraService;

        /// <summary>
        /// While this flag is set, each ground click creates another copy of _prefabToCreate as
        /// _itemTypeToCreate, through CreateSelectedItem.
        /// </summary>
        private bool _createPrefabOnClick = false;
        private GameObject _prefabToCreate = null;
        private TMItemType _itemTypeToCreate = TMItemType.None;

        /// <summary>
        /// Added as a component in InitializeInScene, and Execute, Undo and Redo all go through it.
        /// </summary>
        private CommandManager tmCommandManager;

        /// <summary>
        /// Used by StartCheckingHash to run its refresh coroutine.
        /// </summary>
        private ScriptHashChecker HashChecker = new ScriptHashChecker();

        private GameObject rtgApp;
        private RTG.ObjectTransformGizmo objectMoveGizmo;
        private RTG.ObjectTransformGizmo objectRotationGizmo;
        private RTG.ObjectTransformGizmo objectScaleGizmo;

        /// <summary>
        /// The object the open gizmo is editing. MoveItem, RotateItem and ScaleItem read it to
        /// build their commands, and FreeGizmo clears it.
        /// </summary>
        private GameObject gizmoTargetObject;

        /// <summary>
        /// Setting this also asks the runtime menu to re-check which buttons can be used. OnClick,
        /// Undo, Redo and IsItemSelected all depend on its value.
        /// </summary>
        public bool GizmoShowing { get => gizmoShowing;
            set {
                gizmoShowing = value;
                _tmRuntimeMenu.CheckButtonInteraction();
            }
        }

        /// <summary>
        /// Transform values saved when a gizmo opens. The commit commands use them as the "before"
        /// state, so undo can restore them.
        /// </summary>
        private Vector3 moveGizmoOriginalValues;
        private Quaternion rotationGizmoOriginalValues;
        private Vector3 scaleGizmoOriginalValues;

        private bool gizmoShowing = false;

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        private PanelController itemOptionsPanel;
        /// <summary>
        /// Assigning a new panel first closes the current one through HideItemOptionsPanel, so only
        /// one options panel is open at a time.
        /// </summary>
        public PanelController ItemOptionsPanel
        {
            get => itemOptionsPanel;
            set
            {
                HideItemOptionsPanel();
                itemOptionsPanel = value;
            }
        }

        /// <summary>
        /// Initializes the necessary resources used in the current scene by this service. Some dependencies may not be
        /// available when this method is first called, because scene services are independent.
        /// </summary>
        /// <param name="exerciseConfiguration">The exercise configuration.</param>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance reports ALREADY_INSTANCED through OnServiceFailed, if anyone
            // listens, and stops without setting anything up.
            if (CheckInstance())
            {
                #region Service Ready Checkpoint

                if (OnServiceFailed != null)
                {
                    OnServiceFailed(this, ServiceException.ALREADY_INSTANCED, ReadyStatus.Failed,
                        $"Service {this.ServiceName} has been instanced twice");
                }

                return;
            }

            #endregion

            _orchestrator.OnLoadComplete += OnloadCompleteMethods;

            // These casts need the concrete editor implementations. _tmCameraService is used right
            // away, so a different camera service type would fail on the next line.
            _tmGlobalService = _trainingManagerGlobalService as TrainingManagerEditorGlobalService;
            _tmCameraService = _trainingManagerCameraService as TrainingManagerEditorCameraService;
            _tmCameraService.ChangeCameraMode(TmCameraModes.Mode2D);
            var originalExerciseParameteres = this._context.OriginalExerciseParameteres;
            string spawnPointString;
            // With no SPAWN_POINT parameter, index 1 is used. A value such as "3" selects index 3,
            // and a non-numeric value makes Convert.ToInt32 throw.
            if (!originalExerciseParameteres.TryGetValue("SPAWN_POINT", out spawnPointString))
            {
                spawnPointString = 1.ToString();
            }
            SpawnPointDescriptor spawnPointByIndex =
                _spawnPointService.GetSpawnPointByIndex(System.Convert.ToInt32(spawnPointString));
            // Puts the camera 40 units above the spawn point. For example, a spawn point at (10,
            // 0, 5) gives a camera at (10, 40, 5).
            _tmCameraService.UpdateCameraPosition(spawnPointByIndex.CalculatedSpawnPoint +
                                                  new Vector3(0.0f, 40f, 0.0f));
            _tmCameraService.Start();
            _tmInputToEntitiesManager.OnClick += OnClick;
            _addItemController.SetCanvasCamera(_tmCameraService.GetCamera());
            itemCreator.Restore();
            _frManager.InitializeInScene();
            _lineManager.InitializeInScene();
            _tmRuntimeMenu.RestoreGlobalScripts();
            // The command manager must exist before any click, undo or redo, because Execute, Undo
            // and Redo call it directly.
            tmCommandManager = gameObject.AddComponent<CommandManager>();
            // Must run before the coroutine below, which deactivates the rtgApp object created
            // here.
            InitGizmos();

            // Raycasts ignore trigger colliders while the editor runs, so clicks go through
            // trigger volumes. FinalizeInScene turns this back on.
            Physics.queriesHitTriggers = false;

            IsServiceReady = true;

            if (OnServiceReady.IsNotNull())
            {
                OnServiceReady.Invoke(this);
            }

            // Deactivates the gizmo application at the end of the current frame, after its setup.
            // It stays hidden until ShowGizmo activates it again.
            StartCoroutine(DisableOnNextFrame(rtgApp));
        }

        IEnumerator DisableOnNextFrame(GameObject go)
        {
            yield return new WaitForEndOfFrame();
            go.SetActive(false);
        }

        /// <summary>
        /// Runs when the orchestrator reports that loading has finished.
        /// </summary>
        void OnloadCompleteMethods()
        {
            HideLoadingScreen();
            CheckForNetworkEntitiesEnable();
        }

        private void HideLoadingScreen()
        {
            _orchestrator.OnLoadComplete -= HideLoadingScreen;
            // Hides every GUI screen.
            _guiService.HideAllScreens();
        }

        public void FinalizeInScene()
        {
            // Restores the default raycast behaviour changed during initialization.
            Physics.queriesHitTriggers = true;
            _tmRuntimeMenu.Dispose();
        }

        /// <summary>
        /// Marks the service ready and raises OnServiceReady.
        /// </summary>
        private void OnLoad(Object[] objects)
        {
            // Mark service as ready
            IsServiceReady = true;

            if (OnServiceReady.IsNotNull())
            {
                OnServiceReady.Invoke(this);
            }
        }

        /// <summary>
        /// Called by the Scene Services Manager when the exercise has ended.
        /// </summary>
        public void OnExerciseEndInScene()
        { 
            IsServiceReady = false;
        }

        /// <summary>
        /// Click modes are checked in priority order: pending item placement first, then free-route
        /// nodes, then circuit-line nodes. When none is active and no gizmo is open, the add-item
        /// panel opens at the clicked point. A click made while a gizmo is open does nothing here.
        /// </summary>
        public void OnClick(Vector3 ground, GameObject hitObject, int key)
        {
            if (_createPrefabOnClick || createFreeRouteNodeOnClick || createCircuitLineNodeOnclick)
            {
                if (_createPrefabOnClick)
                {
                    CreateSelectedItem(ground);
                } else if (createFreeRouteNodeOnClick)
                {
                    CreateFreeRouteNode(_frManager.GetUnderEditModeRoute(), ground);
                } else if (createCircuitLineNodeOnclick)
                {
                    CreateCircuitLineNode(_lineManager.GetUnderEditModeLine(), ground);
                }
            }
            else if(!GizmoShowing)
            {
                // The panel is placed near the mouse on screen, while the controller itself moves
                // to the world hit point.
                Vector3 panelPosition = CalculatePanelPosition(_addItemController.GetPanelTransform());
                _addItemController.GetPanelTransform().position = panelPosition;
                _addItemController.gameObject.transform.position = ground;
                // Disables the panel and everything under it, then enables only the panel itself.
                _addItemController.EnablePanelRecursively(false);
                _addItemController.EnablePanel(true);
                // Keyboard mapping stays off while the add-item panel is open. ShowGizmo turns it
                // back on.
                _inputMapService.SetKeyboardMapEnabled(false);
                HideItemOptionsPanel();
                _tmRuntimeMenu.ShowObjectsPanel(false);
            }
            
        }

        /// <summary>
        /// Keeps the panel on screen. The checks treat the panel as extending right and down from
        /// the mouse, with y measured up from the bottom of the screen. Example: on a 1920-wide
        /// screen, a mouse x of 1800 with a 300-wide panel gives 2100 &gt; 1920, so x becomes 1500.
        /// A mouse y of 100 with a 250-high panel gives -150 &lt; 0, so y becomes 350.
        /// </summary>
        private Vector3 CalculatePanelPosition(Transform panelTransform)
        {
            Vector3 panelPosition = Input.mousePosition;

            // The transform must be a RectTransform, or the cast gives null and reading rect
            // throws.
            var panelRect = (panelTransform as RectTransform).rect;
            if(panelPosition.x + panelRect.width > Screen.width)
            {
                panelPosition.x -= panelRect.width;
            }
            if (panelPosition.y - panelRect.height < 0)
            {
                panelPosition.y += panelRect.height;
            }

            return panelPosition;
        }

        /// <summary>
        /// Only these two types keep placement going after the first item is created.
        /// </summary>
        public bool IsCreateOnClickType(TMItemType type)
        {
            return type == TMItemType.Asset || type == TMItemType.LogSimAsset;
        }

        /// <summary>
        /// A null prefab falls back to the item creator's default prefab for the type. For
        /// repeatable types, the prefab and type are stored so that later clicks keep placing
        /// copies. The add-item panel is closed in every case.
        /// </summary>
        public GameObject CreateItem(GameObject prefab, TMItemType type, Vector3 ground, Quaternion q)
        {
            prefab = prefab == null ? itemCreator.GetPrefab(type) : prefab;
            var createdPrefab = itemCreator.CreateItem(prefab, type, ground, q);

            _createPrefabOnClick = IsCreateOnClickType(type);
            if (_createPrefabOnClick)
            {
                _prefabToCreate = prefab;
                _itemTypeToCreate = type;
            }
            _addItemController.EnablePanel(false);
            return createdPrefab;
        }
        
        public void Execute(ITMCommand command)
        {
            tmCommandManager.Execute(command);
        }

        /// <summary>
        /// Undo is ignored while a gizmo is open or any develop panel is open. A successful undo
        /// also ends repeat placement.
        /// </summary>
        public void Undo()
        {
            bool anyDevelopPanelOpened = _tmRuntimeMenu.IsAnyDevelopPanelOpen();
            if (!GizmoShowing
                && !anyDevelopPanelOpened)
            {
                tmCommandManager.Undo();
                _createPrefabOnClick = false;
            }
        }

        /// <summary>
        /// Follows the same rules as Undo.
        /// </summary>
        public void Redo()
        {
            bool anyDevelopPanelOpened = _tmRuntimeMenu.IsAnyDevelopPanelOpen();
            if (!GizmoShowing
                && !anyDevelopPanelOpened)
            {
                tmCommandManager.Redo();
                _createPrefabOnClick = false;
            }
        }

        /// <summary>
        /// Deletion goes through a command, so Undo can bring the item back.
        /// </summary>
        public void DeleteItem(GameObject item, TMItemType itemType, string guid = "")
        {
            DeleteItemCommand deleteItemCommand = new DeleteItemCommand(item);

            Execute(deleteItemCommand);
        }

        public void CreateUserVehicleRoute()
        {
            routeCreator.CreateUserVehicleRoute();
        }

        /// <summary>
        /// Shows the loading state on the first CursorController under the menu, inactive ones
        /// included. The route creation itself runs in the coroutine below.
        /// </summary>
        public void CreateTrafficRoute(IEnumerable<TrafficVehicleInfo.Id> trafficVehicles)
        {
            CursorController[] cursors = _tmRuntimeMenu.GetComponentsInChildren<CursorController>(true);
            cursors[0].loading();
            StartCoroutine(CreateTrafficLoading(trafficVehicles, cursors[0]));
        }

        /// <summary>
        /// Waits three end-of-frame points so the loading cursor can be drawn before route creation
        /// runs. The cursor is then set back to loaded.
        /// </summary>
        public IEnumerator CreateTrafficLoading(IEnumerable<TrafficVehicleInfo.Id> trafficVehicles, CursorController cursor)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            routeCreator.CreateTrafficRoute(trafficVehicles);
            cursor.loaded();
            yield break;
        }

        /// <summary>
        /// Once the line is created, later ground clicks add nodes to it through OnClick, until the
        /// main action in Update ends the mode.
        /// </summary>
        public void CreateLine(Vector3 initPos)
        {
            _lineManager.CreateCircuitLine(initPos);
            createCircuitLineNodeOnclick = true;
            _addItemController.SetInputMapsEnabled(true);
        }
        /// <summary>
        /// Works like CreateLine, but for free routes.
        /// </summary>
        public void CreateFreeRoute(Vector3 initPos)
        {
            _frManager.CreateFreeRoute(initPos);
            createFreeRouteNodeOnClick = true;
            _addItemController.SetInputMapsEnabled(true);
        }

        public void CreateFreeRouteNode(FreeRouteController freeRoute, Vector3 pos)
        {
            _frManager.CreateFreeRouteNode(freeRoute, pos);
        }

        public void CreateCircuitLineNode(CircuitLineController freeRoute, Vector3 pos) 
        {
            _lineManager.CreateCircuitLineNode(freeRoute, pos);
        }

        /// <summary>
        /// Loads the gizmo application prefab from Resources. If that fails, it logs an error and
        /// returns, leaving the gizmo fields unset. Each of the three gizmos starts disabled, and
        /// ShowGizmo enables one at a time.
        /// </summary>
        private void InitGizmos()
        {
            rtgApp = Instantiate(Resources.Load("Prefabs/tm_RTGApp")) as GameObject;
            if (rtgApp == null) { Debug.LogError("Couldn't instantiate Runtime Transform Gizmos!"); return; }
            rtgApp.GetComponentInChildren<RTG.RTFocusCamera>().SetTargetCamera(_tmCameraService.GetCamera());
            RTGConfigure.ConfigureRTG();
            objectMoveGizmo = RTG.RTGizmosEngine.Get.CreateObjectMoveGizmo();
            objectMoveGizmo.Gizmo.SetEnabled(false);
            objectRotationGizmo = RTG.RTGizmosEngine.Get.CreateObjectRotationGizmo();
            objectRotationGizmo.Gizmo.SetEnabled(false);
            objectScaleGizmo = RTG.RTGizmosEngine.Get.CreateObjectScaleGizmo();
            objectScaleGizmo.Gizmo.SetEnabled(false);
        }

        /// <summary>
        /// Activates the gizmo application, attaches the given gizmo to the target and sets
        /// GizmoShowing. While that flag is set, OnClick does not open the add-item panel and Undo
        /// and Redo are ignored.
        /// </summary>
        public void ShowGizmo(RTG.ObjectTransformGizmo objectTransformGizmo, GameObject targetObject)
        {
            rtgApp.SetActive(true);
            objectTransformGizmo.SetTargetObject(targetObject);
            objectTransformGizmo.Gizmo.SetEnabled(true);
            GizmoShowing = true;
            gizmoTargetObject = targetObject;
            _inputMapService.SetKeyboardMapEnabled(true);
        }

        /// <summary>
        /// Saves the position after the gizmo opens but before any drag. MoveItem uses it as the
        /// undo value.
        /// </summary>
        public void ShowMoveGizmo(GameObject targetObject)
        {
            ShowGizmo(objectMoveGizmo, targetObject);
            moveGizmoOriginalValues = targetObject.transform.position;
        }

        public void ShowRotationGizmo(GameObject targetObject)
        {
            ShowGizmo(objectRotationGizmo, targetObject);
            rotationGizmoOriginalValues = targetObject.transform.rotation;
        }

        public void ShowScaleGizmo(GameObject targetObject)
        {
            ShowGizmo(objectScaleGizmo, targetObject);
            scaleGizmoOriginalValues = targetObject.transform.localScale;
        }

        /// <summary>
        /// Commits only the first enabled gizmo, checked in the order move, rotate, scale.
        /// </summary>
        private void ResolveGizmo()
        {
            if (objectMoveGizmo.Gizmo.IsEnabled)
            {
                MoveItem();
            }
            else if (objectRotationGizmo.Gizmo.IsEnabled)
            {
               RotateItem();
            }
            else if(objectScaleGizmo.Gizmo.IsEnabled)
            {
                ScaleItem();
            }
        }

        /// <summary>
        /// Records the move from the saved position to the current one as an undoable command. The
        /// gizmo is released even when there is no target.
        /// </summary>
        private void MoveItem()
        {
            if (gizmoTargetObject != null)
            {
                MoveItemCommand moveItemCommand = new MoveItemCommand(gizmoTargetObject, moveGizmoOriginalValues, gizmoTargetObject.transform.position);
                Execute(moveItemCommand);
            }
            FreeGizmo(objectMoveGizmo);
        }

        /// <summary>
        /// Works like MoveItem, using rotation.
        /// </summary>
        private void RotateItem()
        {
            if (gizmoTargetObject != null)
            {
                RotateItemCommand rotateItemCommand = new RotateItemCommand(gizmoTargetObject, rotationGizmoOriginalValues, gizmoTargetObject.transform.rotation);
                Execute(rotateItemCommand);
            }
            FreeGizmo(objectRotationGizmo);
        }

        /// <summary>
        /// Works like MoveItem, using local scale.
        /// </summary>
        private void ScaleItem() 
        {
            if (gizmoTargetObject != null)
            {
                ScaleItemCommand scaleItemCommand = new ScaleItemCommand(gizmoTargetObject, scaleGizmoOriginalValues, gizmoTargetObject.transform.localScale);
                Execute(scaleItemCommand);
            }
            FreeGizmo(objectScaleGizmo);
        }

        /// <summary>
        /// Resets all gizmo state and hides the gizmo application. The GizmoShowing setter also
        /// refreshes the menu buttons.
        /// </summary>
        private void FreeGizmo(RTG.ObjectTransformGizmo objectTransformGizmo)
        {
            objectTransformGizmo.Gizmo.SetEnabled(false);
            GizmoShowing = false;
            gizmoTargetObject = null;
            rtgApp.SetActive(false);
        }

        /// <summary>
        /// Each press of the main action ends repeat placement and clears the route and line
        /// initial-creation flags. The route and line node modes end only when a route or line is
        /// in edit mode. When a gizmo is open, its edit is committed, and any selected route or
        /// line node is resolved by its manager.
        /// </summary>
        private void Update()
        {
            if (_inputService.GetButtonDown(HardwareAction.Training_Editor_Main_Action))
            {
                _createPrefabOnClick = false;
                if (_frManager.GetUnderEditModeRoute().IsNotNull())
                    createFreeRouteNodeOnClick = false;

                if (_lineManager.GetUnderEditModeLine().IsNotNull())
                    createCircuitLineNodeOnclick = false;
                
                _lineManager._underInitCreationLine = false;
                _frManager._underInitCreationRoute = false;
                
                if (GizmoShowing)
                {
                    ResolveGizmo();
                    
                        if (_frManager._selectedNode.IsNotNull())
                        {
                            _frManager.OnResolveGizmo(_inputMapService);
                        }

                        if (_lineManager._selectedNode.IsNotNull())
                        {
                            _lineManager.OnResolveGizmo(_inputMapService);
                        }
                }
            }
            // Undo and Redo are polled every frame, and their own guards decide whether they act.
            if(_inputService.GetButtonDown(HardwareAction.Undo))
            {
                Undo();
            }
            if(_inputService.GetButtonDown(HardwareAction.Redo))
            {
                Redo();
            }
        }

        public void EnableCreateOnClick(bool enable)
        {
            _createPrefabOnClick = enable;
        }

        /// <summary>
        /// Uses the prefab and type stored by CreateItem. This service is passed to the command.
        /// </summary>
        public void CreateSelectedItem(Vector3 ground)
        {
            CreateItemCommand createItemCommand = new CreateItemCommand(_prefabToCreate, _itemTypeToCreate, ground, this);
            Execute(createItemCommand);
        }

        /// <summary>
        /// True while an item is being placed or a gizmo is open.
        /// </summary>
        public bool IsItemSelected()
        {
            return _createPrefabOnClick || GizmoShowing;
        }

        /// <summary>
        /// How the panel is closed depends on its type. The route popup is closed, an item panel is
        /// disabled, and the free-route and circuit-line canvases are destroyed immediately. Any
        /// other panel type is just dropped. The reference is cleared in every case.
        /// </summary>
        public void HideItemOptionsPanel()
        {
            if(itemOptionsPanel == null)
            {
                return;
            }

            if(itemOptionsPanel is global::TrainingManager.EditRoutePanelController)
            {
                itemOptionsPanel.GetComponentInParent<EditRoutePopupUI>().Close();
            }
            else if(itemOptionsPanel is ItemController)
            {
                itemOptionsPanel.EnablePanelRecursively(false);
            }
            else if(itemOptionsPanel is global::TrainingManager.FreeRoutePanelController)
            {
                DestroyImmediate(itemOptionsPanel.GetComponentInParent<EditFreeRoutesCanvas>().gameObject);
            }
            else if (itemOptionsPanel is global::TrainingManager.CircuitLinePanelController)
            {
                DestroyImmediate(itemOptionsPanel.GetComponentInParent<EditCircuitLinesCanvas>().gameObject);
            }
            
            itemOptionsPanel = null;
        }

        private void CheckForNetworkEntitiesEnable()
        {
            // FindObjectsOfTypeAll also returns inactive objects, so disabled networked objects
            // are found here as well.
            NetworkIdentity[] identityObjects = Resources.FindObjectsOfTypeAll<NetworkIdentity>();
            foreach (var identityObject in identityObjects)
            {
                // Activates objects that are neither client nor server, except those the
                // free-route manager counts as route extra characters.
                if (!identityObject.isClient && !identityObject.isServer &&
                    !_frManager.isRouteExtraChar(identityObject.gameObject))
                    identityObject.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Runs the hash checker's refresh coroutine for the given script path and text area.
        /// </summary>
        public void StartCheckingHash(string scriptPath, TMP_InputField textArea) {
            StartCoroutine(HashChecker.IRefresh(scriptPath, textArea));
        }
    }
}
