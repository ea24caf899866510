/*
 * Drives the training-manager editor's on-screen menu. TMRuntimeMenu starts hidden and shows only
 * after the orchestrator finishes loading. It takes the scenery height range from configuration
 * once the scenery service is ready, and only then turns wheel input into 2D zoom signals. Its
 * buttons save and validate the exercise, switch the camera mode, toggle the building and
 * vegetation layers, and step through triggers; open panels decide which buttons are interactable
 * and whether keyboard and mouse maps stay on. TMSpecialComponents adds a fitted collider and
 * outline or smart-asset components depending on the simulator mode. CommandManager keeps undo and
 * redo stacks of ITMCommand objects.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System;
using TMPro;
using TrainingManager.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using TellaDor.Services.SceneryService;

public class TMRuntimeMenu : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// The editor camera's input actions, as ids of <see cref="RewiredActions"/>: zoom, the fast
    /// modifier and back to the default position.
    /// </summary>
    private static class InputAction
    {
        public const int DeviceZoom = RewiredActions.Training_Manager_Editor_Zoom;
        public const int DeviceAxisModifier = RewiredActions.Training_Manager_Editor_FastMovement;
        public const int DeviceDefaultCameraPosition = RewiredActions.Training_Manager_Editor_CenterCamera;
    }

    public GameObject canvas;

    [Header("Develop")]
    [SerializeField] private GameObject programPanel;
    [SerializeField] private GameObject locutionsPanel;
    /// <summary>
    /// Runtime script controller; SaveExercise saves its scripts, CheckGlobalScripts checks them
    /// and RestoreGlobalScripts restores them, together with the user vehicle controller below.
    /// </summary>
    [SerializeField] private MojoRuntimeController _tmRuntimeController;
    [SerializeField] private MojoUserVehicleController _tmUserVehicleController;

    [Header("Buttons")]
    [SerializeField] private Button button2DView;
    [SerializeField] private Button button3DView;
    [SerializeField] private Button buttonUndo;
    [SerializeField] private Button buttonRedo;
    [SerializeField] private Button buttonDevelop;
    [SerializeField] private Button buttonLocutions;
    [SerializeField] private Button buttonPreviousTrigger;
    [SerializeField] private Button buttonNextTrigger;

    [Header("Validation")]
    [SerializeField] private Image validationButtonImage;
    [SerializeField] private Sprite validationSprite;
    [SerializeField] private Sprite validationCheckedSprite;

    [Header("Layers")]
    [SerializeField] private Image vegetationLayerIcon;
    [SerializeField] private Image buildingsLayerIcon;
    [SerializeField] private Sprite vegetationOnSprite;
    [SerializeField] private Sprite vegetationOffSprite;
    [SerializeField] private Sprite buildingsOnSprite;
    [SerializeField] private Sprite buildingsOffSprite;

    [Header("Camera")]
    [SerializeField] private float zoomValue = 0.6f;
    [SerializeField] private float zoomSpeed = 0.01f;
    public Vector3 DefaultCameraPosition { get; private set; } = Vector3.zero;

    /// <summary>
    /// Zoom captured when loading completes; the default-camera input resets zoomValue to it.
    /// </summary>
    private float initialZoomValue;

    /// <summary>
    /// Overwritten from BasicScenerySetting when the scenery service reports ready, so inspector
    /// values only last until then.
    /// </summary>
    [SerializeField] private float maxSceneryHeight;
    [SerializeField] private float minSceneryHeight;
    /// <summary>
    /// Zoom range; minZoom is left at its default of 0, so Update clamps zoomValue to 0..1.
    /// </summary>
    private float minZoom;
    private float maxZoom = 1f;
    /// <summary>
    /// Gates wheel zoom in Update and the initial UpdateZoom, since the height range is unknown
    /// before this becomes true.
    /// </summary>
    private bool sceneryServiceReady;
    [SerializeField] private TextMeshProUGUI cameraSpeedLabel;

    [Header("Objects")]
    [SerializeField] private GameObject objectsPanel;
    private bool itemPanelOpen;

    public MojoRuntimeController RuntimeController => _tmRuntimeController;

    public MojoUserVehicleController UserVehicleController => _tmUserVehicleController;


    public float ZoomValue { get => zoomValue; set => zoomValue = value; }

    public event Action CameraToDefault;

    /// <summary>
    /// Index into the trigger list of the last focused trigger; -1 means none yet, so the first
    /// Next lands on 0 and the first Previous on the last one.
    /// </summary>
    private int triggerIndex = -1;

    public event Action<GameObject> FocusOnGameObject;

    /// <summary>
    /// Write-only; each assignment re-evaluates button interactability.
    /// </summary>
    public bool ItemPanelOpen
    {
        set
        {
            itemPanelOpen = value;
            CheckButtonInteraction();
        }
    }

    private List<GameObject> buildings = new List<GameObject>();
    private List<GameObject> vegetation = new List<GameObject>();

    private ITrainingManagerEditorGlobalService _tmGlobalService;
    private ISceneryService _sceneryService;
    private ITrainingManagerEditorSceneService _tmSceneService;
    private TrainingManagerEditorCameraService _tmCameraService;
    private SignalBus _signalBus;
    private CameraEnableMovement _cameraEnableMovement;
    private TMRuntimeDialog _tmRuntimeDialog;
    private IInputService _inputService;
    private IOrchestrator _orchestrator;
    private ILocalizationService _localization;
    [Inject]
    private IInputMapService _inputMapService;
    [Inject]
    private AddItemController _addItemController;
    private TellaDor.Configuration.IConfiguration _configuration;
    [Inject]
    private TellaDor.Services.TrainingManager.TrainingManagerEditorFreeRouteManager _tmFreeRouteManager;

    [Inject]
    public void Construct(
        ITrainingManagerEditorGlobalService globalService,
        IAWSCameraService cameraService,
        ITrainingManagerEditorSceneService tmSceneService,
        SignalBus signalBus,
        TMRuntimeDialog tmRuntimeDialog,
        IInputService inputService,
        ISceneryService sceneryService,
        IOrchestrator orchestrator,
        ILocalizationService localization,
        TellaDor.Configuration.IConfiguration configuration
    )
    {
        _tmGlobalService = globalService;
        // Cast to the concrete editor camera service, which provides camera mode, MainCamera and
        // ToggleVegetation.
        _tmCameraService = cameraService as TrainingManagerEditorCameraService;
        _signalBus = signalBus;
        _tmRuntimeDialog = tmRuntimeDialog;
        _inputService = inputService;
        _sceneryService = sceneryService;
        _orchestrator = orchestrator;
        _tmSceneService = tmSceneService;
        _localization = localization;
        _configuration = configuration;

        // Hidden until HandleOnOrchestatorLoadComplete shows it.
        canvas.SetActive(false);

        _orchestrator.OnLoadComplete += HandleOnOrchestatorLoadComplete;
        _sceneryService.OnServiceReady += HandleOnSceneryServiceReady;
        _tmGlobalService.TMTriggersManager.TriggerAdded += CheckTriggerCount;
        _tmGlobalService.TMTriggersManager.TriggerRemoved += CheckTriggerCount;
    }

    private void HandleOnSceneryServiceReady(IService service)
    {
        var setting = _configuration.GetSetting<BasicScenerySetting>();
        maxSceneryHeight = setting.Height.max;
        minSceneryHeight = setting.Height.min;
        sceneryServiceReady = true;
        // Unsubscribes itself, so the height range is read only once.
        _sceneryService.OnServiceReady -= HandleOnSceneryServiceReady;
    }

    private void HandleOnOrchestatorLoadComplete()
    {
        FindBuildings();
        FindVegetation();

        // If the scenery service is not ready yet, the initial zoom is not applied here; Update
        // applies it on the first wheel input after readiness.
        if (sceneryServiceReady)
        {
            UpdateZoom(zoomValue);
        }

        // Captured after loading so CameraToDefault listeners and the saved zoom refer to the
        // loaded scene.
        DefaultCameraPosition = _tmCameraService.MainCamera.position;
        initialZoomValue = zoomValue;
        CheckTriggerCount();
        canvas.SetActive(true);
        // One-shot handler, like the scenery one.
        _orchestrator.OnLoadComplete -= HandleOnOrchestatorLoadComplete;
    }

    private void FindBuildings()
    {

        buildings.Clear();

        // Collects every scene object on either building layer at this moment; objects created
        // later are not toggled by ToggleBuildings.
        buildings = FindObjectsOfType<GameObject>()
            .Where(go => go.layer == LayerMask.NameToLayer("G_BuildingHigh") || go.layer == LayerMask.NameToLayer("G_BuildingSmall"))
            .ToList();

    }

    private void FindVegetation()
    {

        vegetation.Clear();

        vegetation = FindObjectsOfType<GameObject>()
            .Where(go => go.layer == LayerMask.NameToLayer("G_Vegetation"))
            .ToList();

    }

    public void Dispose()
    {
        buildings.Clear();
        _tmGlobalService.TMTriggersManager.TriggerAdded -= CheckTriggerCount;
        _tmGlobalService.TMTriggersManager.TriggerRemoved -= CheckTriggerCount;
    }

    /// <summary>
    /// Saves both script controllers, the exercise template and free-route scripts first, then
    /// validates. The dialog reports the save as OK only when validation returns 0; otherwise it
    /// shows the localized error. The validation icon mirrors the result.
    /// </summary>
    public void SaveExercise()
    {
        _tmRuntimeController.SaveScripts();
        _tmUserVehicleController.SaveScripts();
        _tmGlobalService.SaveExerciseTemplate();

        _tmFreeRouteManager.SaveFreeRouteScripts();
        var id = GetErrorId();
        if(id == 0)
        {
            _tmRuntimeDialog.ShowExerciseSavedOk();
            validationButtonImage.sprite = validationCheckedSprite;
        } else {
            var error = GetErrorString(id);
            _tmRuntimeDialog.ShowExerciseSavedError(error);
            validationButtonImage.sprite = validationSprite;
        }
    }

    public void ValidateExercise()
    {
        int errorId = GetErrorId(); 
        if (errorId == 0)
        {
            _tmRuntimeDialog.ShowValidationOkMessage();
            validationButtonImage.sprite = validationCheckedSprite;
        } else
        {
            var error = GetErrorString(errorId);
            _tmRuntimeDialog.ShowValidationErrorMessage(error);
            validationButtonImage.sprite = validationSprite;
        }
    }

    /// <summary>
    /// 0 means valid. The script checks run only when the global service's own validation returns
    /// 0, so its error id takes precedence.
    /// </summary>
    private int GetErrorId()
    {
        int id = _tmGlobalService.ValidateExercise();
        if(id == 0)
        {
            id = CheckGlobalScripts();
        }

        return id;
    }

    private int CheckGlobalScripts()
    {
        // Runtime scripts are checked before user-vehicle scripts, so when both fail the result is
        // 17.
        if (!_tmRuntimeController.IsScriptsCodeOk()) { return 17; }
        if (!_tmUserVehicleController.IsScriptsCodeOk()) { return 18; }
        return 0;
    }

    /// <summary>
    /// Returns an empty string for 0. For ids 19, 20, 21 and 23, a space and the global service's
    /// first wrong item for that id are appended to the localized message.
    /// </summary>
    public string GetErrorString(int errorId)
    {
        string error = string.Empty;
        if (errorId != 0)
        {
            error = _localization.Get(ErrorTemplates.GetErrorMessage(errorId));
            if (errorId == 19 || errorId == 20 || errorId == 21 || errorId == 23)
            {
                error += " " + _tmGlobalService.FirstWrongItem(errorId);
            }
        }

        return error;
    }

    public void ShowClosePopup()
    {
        var title = _localization.Get("hud_not_available_title");
        var message = _localization.Get("locution_1587");
		
        // Confirming runs Close; cancelling only closes the dialog.
        _tmRuntimeDialog.ShowDialog(
            title,
            message,
            "",
            Close,
            _tmRuntimeDialog.Close
        );
    }

    public void Close()
    {
        GC.Collect();
        // Ends the application process immediately, with no further Unity shutdown steps.
        Process.GetCurrentProcess().Kill();
    }

    public void Use2DCamera()
    {
        _tmCameraService.ChangeCameraMode(TmCameraModes.Mode2D);
        _signalBus.Fire(new Camera2DModeSignal());
        // The speed label is hidden in 2D and reshown by Use3DCamera unless it reads "1x".
        cameraSpeedLabel.gameObject.SetActive(false);
        // Re-evaluates input maps after the mode change so open panels keep keyboard and mouse
        // input off.
        SetInputMaps();
        button2DView.interactable = false;
        button3DView.interactable = true;
    }

    public void Use3DCamera()
    {
        _tmCameraService.ChangeCameraMode(TmCameraModes.Mode3D);
        _signalBus.Fire(new Camera3DModeSignal());
        if (cameraSpeedLabel.text != "1x")
        {
            cameraSpeedLabel.gameObject.SetActive(true);
        }

        SetInputMaps();
        button3DView.interactable = false;
        button2DView.interactable = true;
    }

    public void ToggleVegetation()
    {
        // The camera service is told first, then each collected vegetation object flips its own
        // active state. An object already hidden on its own becomes visible.
        _tmCameraService.ToggleVegetation();
        foreach(GameObject go in vegetation)
        {
            go.SetActive(!go.activeSelf);
        }

        // The icon alternates between the on and off sprites; any other sprite switches to the on
        // sprite.
        var newSprite = vegetationLayerIcon.sprite == vegetationOnSprite ? vegetationOffSprite : vegetationOnSprite;
        vegetationLayerIcon.sprite = newSprite;
    }

    public void ToggleBuildings()
    {
        foreach (GameObject go in buildings)
        {
            go.SetActive(!go.activeSelf);
        }

        var newSprite = buildingsLayerIcon.sprite == buildingsOnSprite ? buildingsOffSprite : buildingsOnSprite;
        buildingsLayerIcon.sprite = newSprite;
    }
    

    public void RestoreGlobalScripts()
    {
        _tmRuntimeController.Restore();
        _tmUserVehicleController.Restore();
    }

    public void Undo()
    {
        _tmSceneService.Undo();
    }

    public void Redo()
    {
        _tmSceneService.Redo();
    }

    public void SetInputMaps()
    {
        // Keyboard and mouse maps stay enabled only while the program panel, the locutions panel
        // and the item panel are all closed.
        SetInputMapsEnabled(!programPanel.activeSelf && !locutionsPanel.activeSelf && !itemPanelOpen);
    }

    public void ToggleActive(GameObject panel)
    {
        panel.SetActive(!panel.activeSelf);
    }

    public void SetInputMapsEnabled(bool enable)
    {
        _inputMapService.SetKeyboardMapEnabled(enable);
        _inputMapService.SetMouseMapEnabled(enable);
    }

    public bool IsAnyDevelopPanelOpen()
    {
        return itemPanelOpen || locutionsPanel.activeSelf || programPanel.activeSelf;
    }

    private void Update()
    {
        if(sceneryServiceReady && _inputService.GetAxis(InputAction.DeviceZoom) != 0)
        {
            // Holding the fast modifier multiplies the step by ten. Example: zoomSpeed 0.01, axis
            // 1, zoomValue 0.6 gives 0.61, or 0.7 with the modifier. From 0.95 a fast step gives
            // 1.05, clamped to maxZoom 1.
            float speed = _inputService.GetButton(InputAction.DeviceAxisModifier) ? zoomSpeed * 10 : zoomSpeed;
            zoomValue += _inputService.GetAxis(InputAction.DeviceZoom) * speed;

            if (zoomValue > maxZoom)
            {
                zoomValue = maxZoom;
            }
            else if (zoomValue < minZoom)
            {
                zoomValue = minZoom;
            }

            UpdateZoom(zoomValue);
        }

        // Checked every frame, so the reset repeats for as long as the button is held.
        if (_inputService.GetButton(InputAction.DeviceDefaultCameraPosition))
        {

            CameraToDefault.Invoke();
            zoomValue = initialZoomValue;
            UpdateZoom(zoomValue);
        }
    }

    /// <summary>
    /// Only sends a signal in 2D mode. The value is passed to MathUtils.Scale with the zoom range
    /// and the scenery heights given max first, then min, so the ends of the zoom range pair with
    /// the opposite height ends.
    /// </summary>
    public void UpdateZoom(float value)
    {
        if(_tmCameraService.CameraMode == TmCameraModes.Mode2D)
        {
            _signalBus.Fire(new CameraSliderZoom(MathUtils.Scale(value, minZoom, maxZoom, maxSceneryHeight, minSceneryHeight)));
        }
    }

    /// <summary>
    /// A click on this menu's own UI closes the add-item panel when it is open and hides the item
    /// options panel.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (_addItemController.PanelEnabled())
        {
            _addItemController.EnablePanelRecursively( false);
        }

        _tmSceneService.HideItemOptionsPanel();
    }

    /// <summary>
    /// After flipping the panel, buttons and input maps are recomputed in that order, both reading
    /// the panel's new state.
    /// </summary>
    public void ToggleBlockingPanel(GameObject panel)
    {
        panel.SetActive(!panel.activeSelf);
        CheckButtonInteraction();
        SetInputMaps();
    }

    public void CheckButtonInteraction()
    {
        bool anyPanelOpen = IsAnyDevelopPanelOpen();
        bool gizmoShowing = _tmSceneService.GizmoShowing; 

        // Undo and redo need no develop panel open and no gizmo showing. Develop and locutions
        // only need no gizmo, so an open panel can still be toggled closed.
        buttonUndo.interactable = !anyPanelOpen && !gizmoShowing;
        buttonRedo.interactable = !anyPanelOpen && !gizmoShowing;
        buttonDevelop.interactable = !gizmoShowing;
        buttonLocutions.interactable = !gizmoShowing;
        if (!anyPanelOpen && !gizmoShowing)
        {
            // With nothing blocking, only the button for the mode not in use is enabled.
            button2DView.interactable = _tmCameraService.CameraMode == TmCameraModes.Mode3D;
            button3DView.interactable = _tmCameraService.CameraMode == TmCameraModes.Mode2D;
        } else
        {
            button2DView.interactable = false;
            button3DView.interactable = false;
        }
    }

    public void ShowObjectsPanel(bool enable)
    {
        objectsPanel.SetActive(enable);
    }

    public void SetCameraSpeedLabel(int value)
    {
        cameraSpeedLabel.gameObject.SetActive(true);
        // Example: 2 gives "2x". The label is shown here even for 1; Use3DCamera checks for "1x".
        cameraSpeedLabel.text = value.ToString() + "x";
    }

    public void FocusOnNextTrigger()
    {
        List<GameObject> triggers = _tmGlobalService.TMTriggersManager.ObjectList;
        if (triggers.Count > 0)
        {
            // Wraps from the last index to 0. An index beyond a list that has shrunk also resets
            // to 0. With three triggers, starting at -1 the sequence is 0, 1, 2, 0.
            if (triggerIndex >= triggers.Count - 1)
            {
                triggerIndex = 0;
            }
            else
            {
                triggerIndex++;
            }

            FocusOnGameObject(_tmGlobalService.TMTriggersManager.ObjectList[triggerIndex]);
        }
    }

    public void FocusOnPreviousTrigger()
    {
        List<GameObject> triggers = _tmGlobalService.TMTriggersManager.ObjectList;
        if (triggers.Count > 0)
        {
            // Wraps from 0 or from the initial -1 to the last index, and resets to the last index
            // if the list has shrunk. With three triggers, starting at -1 the sequence is 2, 1, 0,
            // 2.
            if (triggerIndex <= 0 || triggerIndex >= triggers.Count)
            {
                triggerIndex = triggers.Count - 1;
            }
            else
            {
                triggerIndex--;
            }

            FocusOnGameObject(_tmGlobalService.TMTriggersManager.ObjectList[triggerIndex]);
        }
    }

    public void CheckTriggerCount()
    {
        // Both trigger navigation buttons are enabled exactly when at least one trigger exists;
        // this runs on every trigger add or remove and once after loading.
        bool flag = _tmGlobalService.TMTriggersManager.ObjectList.Count > 0;
        buttonPreviousTrigger.interactable = flag;
        buttonNextTrigger.interactable = flag;
    }
}

/// <summary>
/// Adds mode-dependent components to a placed object: in training-manager mode a fitted collider
/// and an outline, and in simulation mode smart assets.
/// </summary>
public class TMSpecialComponents : MonoBehaviour
{
    public GameObject targetRendererObject;
    [Tooltip("Full GameObject if left empty")]
    public GameObject objectToFitCollider;

    [Inject]
    private ISimulatorModes simMode;
    [Inject]
    private DiContainer container;

    /// <summary>
    /// Add extra components, different for each mode (Simulator, TM)
    /// </summary>
    public void AddComponents()
    {
        if (simMode.IsTrainingManagerMode())
        {
            AddAdjustedCollider();

            // Moves the renderer object to Unity's Default layer (0) before the outline is added.
            targetRendererObject.layer = 0;

            // Created through the DI container so the outline gets its injected dependencies.
            container.InstantiateComponent<OutlineTM>(targetRendererObject);
        }
        else if (simMode.IsSimulationMode())
        {
            AddSmartAssets();
        }
    }

    /// <summary>
    /// Fits a BoxCollider on targetRendererObject to the combined renderer bounds under
    /// objectToFitCollider, defaulting to this object.
    /// </summary>
    private void AddAdjustedCollider()
    {
        BoxCollider totalCollider = targetRendererObject.AddComponent<BoxCollider>();
        if (objectToFitCollider == null)
        {
            objectToFitCollider = gameObject;
        }

        Renderer[] newRenderers = objectToFitCollider.GetComponentsInChildren<Renderer>();

        //Save object's position to reset afterwards
        Vector3 tempPos = objectToFitCollider.transform.position;
        Quaternion tempRot = objectToFitCollider.transform.rotation;
        // At the origin with identity rotation, renderer world bounds are axis-aligned in the
        // fitted object's own frame; rotated bounds would be inflated.
        objectToFitCollider.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);

        // A default Bounds is centered at the origin with zero size, and Encapsulate grows it to
        // include each renderer. With no renderers the collider ends up with zero size.
        Bounds totalBounds = new Bounds();
        foreach (Renderer newRenderer in newRenderers)
        {
            totalBounds.Encapsulate(newRenderer.bounds);
        }

        // The bounds are converted into the collider transform's local space, taken while the
        // object is still at the origin, before the original pose is restored.
        var localMatrix = totalCollider.transform.worldToLocalMatrix;
        totalCollider.center = localMatrix.MultiplyPoint3x4(totalBounds.center);
        totalCollider.size = localMatrix.MultiplyVector(totalBounds.size);

        objectToFitCollider.transform.SetPositionAndRotation(tempPos, tempRot);
    }

    /// <summary>
    /// Instantiate Smart Asset
    /// </summary>
    private void AddSmartAssets()
    {
        // Cases: a Rigidbody on the root gets one smart asset on the root. With no colliders in
        // the hierarchy, a fitted collider is added, and without a Rigidbody the smart asset goes
        // on targetRendererObject. With colliders and no Rigidbody, each collider's object gets
        // one, so an object with two colliders gets two.
        var rgb = gameObject.GetComponent<Rigidbody>();
        var fatherCol = gameObject.GetComponentsInChildren<Collider>();

        if(rgb != null)
        {
            InstantiateSmartAsset(gameObject);
        }

        if (fatherCol.Length == 0)
        {
            AddAdjustedCollider();
            if (rgb == null)
            {
                InstantiateSmartAsset( targetRendererObject);
            }
        }
        else if (rgb == null)
        {
            foreach (Collider col in fatherCol)
            {
                InstantiateSmartAsset(col.gameObject);
            }
        }
    }

    private void InstantiateSmartAsset(GameObject go)
    {
        var smartAsset = container.InstantiateComponent<MojoSharp.SmartObjects.SmartAsset>(go);
        // Every smart asset points back to this root object, whichever object it sits on.
        smartAsset.ParentObject = gameObject;
    }

}

namespace TMCommand
{
    /// <summary>
    /// Executes commands and keeps two stacks so they can be undone and redone in last-in,
    /// first-out order.
    /// </summary>
    public class CommandManager : MonoBehaviour
    {
        private Stack<ITMCommand> undoStack = new Stack<ITMCommand>();

        private Stack<ITMCommand> redoStack = new Stack<ITMCommand>();

        /// <summary>
        /// Does nothing when empty. The undone command moves to the redo stack, so Redo can
        /// re-execute it.
        /// </summary>
        public void Undo()
        {
            if (undoStack.Count > 0)
            {
                ITMCommand iTMCommand = undoStack.Pop();
                iTMCommand.Undo();
                redoStack.Push(iTMCommand);
            }
        }

        public void Redo()
        {
            if (redoStack.Count > 0)
            {
                ITMCommand iTMCommand = redoStack.Pop();
                iTMCommand.Execute();
                undoStack.Push(iTMCommand);
            }
        }

        /// <summary>
        /// A new command invalidates redo history. Example: execute A and B, undo B, execute C; B
        /// is cleared and Redo does nothing.
        /// </summary>
        public void Execute(ITMCommand command)
        {
            command.Execute();
            undoStack.Push(command);
            ClearStack(redoStack);
        }

        private void ClearStack(Stack<ITMCommand> stack)
        {
            while (stack.Count > 0)
            {
                // Each discarded command gets Clear called before it is dropped.
                stack.Pop().Clear();
            }
        }
    }
}
