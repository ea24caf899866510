/*
 * Base class for the option panels attached to scene items. Zenject calls Construct, which stores
 * the services, points the canvas at the main camera's child Camera and grabs the SmartObject.
 * TryToShowOptionsPanel handles a click on the item. If a develop panel is open, nothing happens.
 * If an item is selected for placement and no gizmo shows, a raycast creates it. Otherwise this
 * panel becomes the scene service's options panel and opens at the mouse.
 */
using System.Collections.Generic;
using MojoSharp.SmartObjects;
using TellaDor.Services;
using TMPro;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public abstract class ItemController : PanelController
{
    [SerializeField] protected MojoPanelController mojoController;
    [SerializeField] protected RectTransform editSubpanel;
    [SerializeField] protected TMP_InputField internVariable;
    [SerializeField] protected TextMeshProUGUI nameDisplay;

    protected IAWSCameraService cameraService;
    protected TMRuntimeMenu tmRuntimeMenu;
    private IInputService inputService;

    public abstract void DeleteItem();

    public abstract void DeleteAndDestroyItem();

    public abstract void MoveItem();
    public abstract void RotateItem();

    public abstract void UpdateValues();
    public abstract void SaveScripts();
    public abstract void ReadScripts();

    public string InternVariable => internVariable.text;

    public virtual void AddItemToXML() { }

    public virtual void DeleteItemFromXML() { }

    public virtual void ScaleItem() { }

    [Inject]
    private void Construct(ITrainingManagerEditorGlobalService tmGlobalService, IAWSCameraService cameraService, TMRuntimeMenu tmRuntimeMenu, IInputService inputService)
    {
        this.cameraService = cameraService;
        this.inputService = inputService;
        // Cast with as, so any other implementation leaves _tmGlobalService null.
        _tmGlobalService = tmGlobalService as TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService;

        this.tmRuntimeMenu = tmRuntimeMenu;

        SetCanvasCamera(cameraService.MainCamera.GetComponentInChildren<Camera>());

        _smartObject = GetComponent<SmartObject>();
    }

    public virtual void InitItem()
    {
        // A child item controller is moved to its root's position and rotation.
        if (GameObjectUtils.FindRootParent(gameObject) != gameObject)
        {
            gameObject.transform.SetPositionAndRotation(GameObjectUtils.FindRootParent(gameObject).transform.position,
                GameObjectUtils.FindRootParent(gameObject).transform.rotation);
        }
    }

    public virtual void ShowMoveGizmo()
    {
        _tmSceneService.ShowMoveGizmo(gameObject);
    }

    public virtual void ShowRotationGizmo()
    {
        _tmSceneService.ShowRotationGizmo(gameObject);
    }

    public virtual void OpenWithNotepad()
    {
        mojoController.OpenWithNotepad(gameObject.name);
    }

    public virtual void Refresh()
    {
        mojoController.Refresh(gameObject.name);
    }

    public void Validate()
    {
        mojoController.ValidateScriptsInTabs();
    }

    public bool IsScriptsCodeOK()
    {
        return mojoController.IsScriptsCodeOk();
    }

    protected void AddScriptsToRemove(List<TMScript> tmScripts)
    {
        foreach (var tmScript in tmScripts)
        {
            // Queues each script's file name. A null list throws.
            _tmGlobalService.AddScriptToRemove(tmScript.FileName);
        }
    }

    public void TryToShowOptionsPanel()
    {
        if (tmRuntimeMenu.IsAnyDevelopPanelOpen())
            return;

        if (_tmSceneService.IsItemSelected())
        {
            if (!_tmSceneService.GizmoShowing)
            {
                CreateSelectedItem();
            }
        }
        else
        {
            _tmSceneService.ItemOptionsPanel = this;
            ShowOptionsPanel();
        }
    }

    private void ShowOptionsPanel()
    {
        // Positioned first, then shown and filled. The add-item menu and objects panel are closed,
        // and the keyboard map is off while it is open.
        Vector3 panelPos = CalculatePanelPosition(GetPanelTransform());
        GetPanelTransform().position = panelPos;
        EnablePanel(true);

        UpdateValues();

        if (_addItemController.PanelEnabled())
        {
            _addItemController.EnablePanelRecursively(false);
        }

        tmRuntimeMenu.ShowObjectsPanel(false);

        SetKeyboardMapEnabled(false);
    }

    private void CreateSelectedItem()
    {
        Ray ray = cameraService.MainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;

        // -5 is every layer bit except layer 2, Unity's Ignore Raycast layer. Hits up to 500 units
        // away are accepted, triggers included.
        int layerMask = -5;
        QueryTriggerInteraction include = QueryTriggerInteraction.Collide;

        if (Physics.Raycast(ray, out hit, 500, layerMask, include))
        {
            _tmSceneService.CreateSelectedItem(hit.point);
        }
    }

    public bool MouseOverPanel()
    {
        var isOverMainPanel = RectTransformUtility.RectangleContainsScreenPoint(GetPanelRectTransform(), Input.mousePosition);
        var isOverSubpanel = RectTransformUtility.RectangleContainsScreenPoint(editSubpanel, Input.mousePosition);

        return isOverMainPanel || isOverSubpanel;
    }

    private Vector3 CalculatePanelPosition(Transform panelTransform)
    {
        Vector3 position = Input.mousePosition;
        Rect rect = (panelTransform as RectTransform).rect;

        //horizontal and vertical calculations between button's position and panel's transform
        if (position.x + rect.width > Screen.width)
        {
            position.x -= rect.width;
        }

        if (position.y - rect.height < 0)
        {
            position.y += rect.height;
        }

        return position;
    }

    public void CalculateSubpanelPosition(RectTransform subpanel)
    {
        // An inactive subpanel is left where it is.
        if (subpanel.gameObject.activeSelf)
        {
            var unityPosition = subpanel.parent.position;
            var rect = GetPanelRectTransform().rect;

            // Starts at the right edge of the main panel, then moves to the left side if it would
            // pass the screen.
            subpanel.localPosition = new Vector3(rect.width, 0, 0);

            var newPosition = subpanel.localPosition;
            if (unityPosition.x + rect.width + subpanel.rect.width > Screen.width)
            {
                newPosition.x = -subpanel.rect.width;
            }

            if (unityPosition.y - subpanel.rect.height < 0)
            {
                var parentRectTransform = subpanel.transform.parent as RectTransform;
                // Near the bottom, the subpanel is raised by its height minus the parent's height.
                if (parentRectTransform != null) newPosition.y = subpanel.rect.height - parentRectTransform.rect.height;
            }

            subpanel.localPosition = newPosition;
        }
    }

    public void CopyNameToClipboard()
    {
        GUIUtility.systemCopyBuffer = InternVariable;
    }
}
