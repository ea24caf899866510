/*
 * Base for editor panels: it owns a panel object and canvas and receives shared services by
 * injection. It offers helpers to show or hide the panel, fire the camera movement signal and
 * switch keyboard and mouse input maps, and it moves the panel with the mouse when draggeable is
 * set. Subclasses reach the services through the protected fields.
 */
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using TrainingManager.Signals;

public class PanelController : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler
{
    
    [SerializeField]
    protected GameObject panel;
    [SerializeField]
    protected Canvas canvas;
    [SerializeField]
    protected bool draggeable;
    
    
    protected MojoSharp.SmartObjects.SmartObject _smartObject;

    [Inject]
    protected TrainingManagerEditorGlobalService _tmGlobalService;
    [Inject]
    protected readonly SignalBus _signalBus;
    [Inject]
    protected ILocalizationService _localization;
    [Inject]
    protected ITrainingManagerEditorSceneService _tmSceneService;
    [Inject]
    protected IInputMapService _inputMapService;
    [Inject]
    protected AddItemController _addItemController;
    [Inject]
    protected TMRuntimeDialog _runtimeDialog;

    public Transform GetPanelTransform()
    {
        return panel.transform;
    }

    public RectTransform GetPanelRectTransform()
    {
        return panel.transform as RectTransform;
    }

    
    public void SetCanvasCamera(Camera cam)
    {
        canvas.worldCamera = cam;
    }

    protected void FixPanelRotation(Quaternion parentRotation)
    {        
        // Uses the parent's Euler angles in a different order: x gets minus x, y gets minus z and
        // z gets y.
        panel.transform.localRotation = Quaternion.Euler(
            -parentRotation.eulerAngles.x,
            -parentRotation.eulerAngles.z,
            parentRotation.eulerAngles.y);
    }


    
    public virtual void TogglePanel()
    {
        // The check uses activeInHierarchy, so a panel under an inactive parent is always switched
        // on, whereas PanelEnabled reads activeSelf.
        panel.SetActive(!panel.activeInHierarchy);
    }

    
    public void TogglePanel(bool enableCamMovement)
    {
        panel.SetActive(!panel.activeInHierarchy);
        EnableCameraMovement(enableCamMovement);
    }
    public void EnableCameraMovement(bool value)
    {
        // Without a bound signal bus the request is dropped silently.
        if (ObjectUtil.IsNotNull(this._signalBus))
        {
            this._signalBus.Fire(new CameraEnableMovement(value));
        }
    }

    public void EnablePanel(bool value)
    {
        panel.SetActive(value);
    }
    public void EnablePanelRecursively(bool value)
    {
        // The true argument includes inactive children, and the result also holds this component
        // itself.
        var children = GetComponentsInChildren<PanelController>(true);
        for (int i = 0; i < children.Length; i++)
        {
            children[i].EnablePanel(value);
        }
    }

    public delegate void OnDestroyDelegate();


    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        if (draggeable)
        {
            // Moves the panel to the pointer's screen position at every drag stage; eventData is
            // not used.
            panel.transform.position = Input.mousePosition;
        }
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (draggeable)
        {
            panel.transform.position = Input.mousePosition;
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (draggeable)
        {
            panel.transform.position = Input.mousePosition;
        }
    }

    public bool PanelEnabled()
    {
        return panel.activeSelf;
    }

    public void SetInputMapsEnabled(bool enable)
    {
        this._inputMapService.SetKeyboardMapEnabled(enable);
        this._inputMapService.SetMouseMapEnabled(enable);
    }

    public void SetKeyboardMapEnabled(bool enable)
    {
        this._inputMapService.SetKeyboardMapEnabled(enable);
    }

    public void SetMouseMapEnabled(bool enable)
    {
        this._inputMapService.SetMouseMapEnabled(enable);
    }

    public void DestroyPanel()
    {
        // Destroys the parent game object of this component, not just the panel.
        Destroy(base.transform.parent.gameObject);
    }
}
