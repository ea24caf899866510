/*
 * Binds a trigger record to its scene object, editor panel and halo mesh child. InitItem reads the
 * record id from the number after the last underscore in the name, then rebuilds the halo from
 * HaloType and Size and colors it from Enabled and Visible. Each panel callback writes its field
 * into Trigger, rebuilds the halo where needed and saves with AddOrModify. Hovering tints the halo
 * with the highlight color, and leaving restores it. Gizmos disable the icon canvas raycaster
 * until the matching Move, Rotate or Scale step records the result.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TellaDor.Services;
using TrainingManager;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TriggerController : ItemController, IPointerEnterHandler, IPointerExitHandler
{

    [SerializeField] private Canvas iconCanvas;

    [SerializeField]
    private GraphicRaycaster iconCanvasRaycaster;

    /// <summary>
    /// Halo prefabs indexed by HaloType, which is also the halo dropdown's value, so the type must
    /// be a valid index into this list.
    /// </summary>
    [Header("Trigger")] [SerializeField] private List<GameObject> Halos = new List<GameObject>();
    [SerializeField] private TMP_Dropdown haloTypeDropdown;

    [SerializeField]
    private Color defaultHaloColor = new Color32(0x0C, 0xFF, 0x00, 0xFF); //Green

    [SerializeField]
    private Color stopHaloColor = new Color32(0x00, 0xFD, 0xB9, 0xFF); //Turquoise

    [SerializeField]
    private Color disabledHaloColor = new Color32(0x80, 0x80, 0x80, 0x40); //Gray with transparency

    [SerializeField]
    private Color disabledStopHaloColor = new Color32(0xBF, 0xBF, 0xBF, 0x40); //Lighter gray with transparency

    [SerializeField] private Color highlightedHaloColor = new Color32(0xFF, 0x00, 0x00, 0xFF); //Red
    [SerializeField] private Toggle enableToggle;
    [SerializeField] private Toggle visibleToggle;
    [SerializeField] private Image triggerIconImage;

    private Color _imageActiveColor = new Color(1f, 1f, 1f, 1f);
    private int _trId;
    private GameObject _halo;
    /// <summary>
    /// Alpha given to the halo color, both normal and highlighted, while the trigger is not
    /// visible.
    /// </summary>
    private const float _invisibleHaloAlpha = 0.25f;

    public TMTrigger Trigger { get; private set; }

    public override void InitItem()
    {
        string[] nameSplit = gameObject.name.Split('_');
        _trId = System.Convert.ToInt32(nameSplit.Last());
        Trigger = _tmGlobalService.TMTriggersManager.GetItem(_trId);
        AddOrModifyHalo();
        SetIconCanvasCamera();
    }

    private void SetIconCanvasCamera()
    {
        iconCanvas.worldCamera = cameraService.MainCamera.GetComponentInChildren<Camera>();
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject, TMItemType.Trigger, "");
        // Recolors the halo after the delete request; SettleColor reads _halo, so it needs a halo
        // built by AddOrModifyHalo.
        SettleColor();
    }

    public override void DeleteAndDestroyItem()
    {
        AddScriptsToRemove(Trigger.Scripts);
        _tmGlobalService.TMTriggersManager.DeleteItem(_trId);
        Destroy(gameObject);
    }

    public override void UpdateValues()
    {
        // Does nothing until InitItem or Restore has set Trigger.
        if (ObjectUtil.IsNotNull(Trigger))
        {
            internVariable.text = Trigger.Name;
            enableToggle.isOn = Trigger.Enabled;
            enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
            visibleToggle.isOn = Trigger.Visible;
            visibleToggle.GetComponent<ItemToggleController>().ChangeBackground();
            haloTypeDropdown.value = Trigger.HaloType;
            nameDisplay.text = InternVariable;
        }
    }

    public void SetName()
    {
        Trigger.Name = internVariable.text;
        _tmGlobalService.TMTriggersManager.AddOrModify(Trigger);
        nameDisplay.text = InternVariable;
    }

    public void SetEnabled()
    {
        Trigger.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        // Rebuilding the halo recolors it to the new enabled state before the record is saved.
        AddOrModifyHalo();
        _tmGlobalService.TMTriggersManager.AddOrModify(Trigger);
    }

    public void SetVisible()
    {
        Trigger.Visible = visibleToggle.isOn;
        visibleToggle.GetComponent<ItemToggleController>().ChangeBackground();
        AddOrModifyHalo();
        _tmGlobalService.TMTriggersManager.AddOrModify(Trigger);
    }

    public void SetHalo()
    {
        Trigger.HaloType = haloTypeDropdown.value;
        AddOrModifyHalo();
        _tmGlobalService.TMTriggersManager.AddOrModify(Trigger);
    }

    public void ModifyTrigger()
    {
        Trigger.Name = internVariable.text;
        Trigger.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        Trigger.Visible = visibleToggle.isOn;
        visibleToggle.GetComponent<ItemToggleController>().ChangeBackground();
        Trigger.HaloType = haloTypeDropdown.value;
        // Copies every panel field into Trigger at once; unlike the single-field setters, it saves
        // before rebuilding the halo.
        _tmGlobalService.TMTriggersManager.AddOrModify(Trigger);
        AddOrModifyHalo();
    }

    public void Restore(TMTrigger trigger)
    {
        Trigger = trigger;
        // The halo is built here from the trigger passed in, then again inside InitItem after
        // Trigger is replaced by the manager's record; ReadScripts reads the passed-in trigger's
        // scripts.
        AddOrModifyHalo();
        ReadScripts();
        InitItem();
    }

    public override void SaveScripts()
    {
        mojoController.SaveScripts(Trigger.Scripts, gameObject.name);
    }

    public override void ReadScripts()
    {
        mojoController.ReadScripts(Trigger.Scripts);
    }

    public override void MoveItem()
    {
        Trigger.Position = gameObject.transform.position;
        iconCanvasRaycaster.enabled = true;
    }

    public override void RotateItem()
    {
        Trigger.Angle = gameObject.transform.rotation.eulerAngles;
        iconCanvasRaycaster.enabled = true;
    }

    public override void ScaleItem()
    {
        // Size comes from the halo's local scale, which the scale gizmo edits. AddOrModifyHalo
        // applies Size back as the local scale, so the size survives halo rebuilds. Without a
        // halo, nothing is stored.
        if (ObjectUtil.IsNotNull(_halo))
        {
            float x = _halo.transform.localScale.x;
            float y = _halo.transform.localScale.y;
            float z = _halo.transform.localScale.z;
            Trigger.Size = new Vector3(x, y, z);
            iconCanvasRaycaster.enabled = true;
        }
    }

    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(Trigger.Scripts);
        string[] nameSplit = gameObject.name.Split('_');
        _trId = System.Convert.ToInt32(nameSplit.Last());
        _tmGlobalService.TMTriggersManager.DeleteItem(_trId);
        _tmGlobalService.TMTriggersManager.RemoveObject(gameObject);
    }

    public override void AddItemToXML()
    {
        _tmGlobalService.TMTriggersManager.AddOrModify(Trigger);
        _tmGlobalService.TMTriggersManager.AddObject(gameObject);
    }

    public override void ShowMoveGizmo()
    {
        base.ShowMoveGizmo();
        iconCanvasRaycaster.enabled = false;
    }

    public override void ShowRotationGizmo()
    {
        base.ShowRotationGizmo();
        iconCanvasRaycaster.enabled = false;
    }

    public void ShowScaleGizmo()
    {
        if (ObjectUtil.IsNotNull(_halo))
        {
            // The scale gizmo targets only the halo child, so scaling leaves the trigger object
            // and its icon unchanged.
            _tmSceneService.ShowScaleGizmo(_halo);
            iconCanvasRaycaster.enabled = false;
        }
    }

    public void AddOrModifyHalo()
    {
        Transform _oldHalo = gameObject.transform.Find(NameTemplates.tm_string_halo);
        if (ObjectUtil.IsNotNull(_oldHalo))
        {
            // Destroy is deferred to the end of the frame, so the old halo is renamed first;
            // otherwise a Find for the halo name later in the same frame could still return it.
            _oldHalo.name = "destroyed";
            Destroy(_oldHalo.gameObject);
        }

        _halo = Instantiate(Halos[Trigger.HaloType], gameObject.transform);
        _halo.name = NameTemplates.tm_string_halo;
        _halo.transform.localScale = Trigger.Size;
        SettleColor();
        _halo.GetComponent<ActiveStatusSync>().SkipOnDisable = true;
    }

    private void SettleColor()
    {
        var renderer = _halo.GetComponentInChildren<MeshRenderer>();
        // Halo type index 3 uses the stop colors. Example: HaloType 3, Enabled false and Visible
        // false give disabledStopHaloColor with its alpha replaced by 0.25. The chosen color's own
        // alpha is always overwritten.
        Color colorEnabled = Trigger.HaloType == 3 ? stopHaloColor : defaultHaloColor;
        Color colorDisabled = Trigger.HaloType == 3 ? disabledStopHaloColor : disabledHaloColor;
        Color color = Trigger.Enabled ? colorEnabled : colorDisabled;
        color.a = Trigger.Visible ? 1f : _invisibleHaloAlpha;
        renderer.material.color = color;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Uses the first MeshRenderer on this object or its children and keeps the visibility
        // alpha, so a hidden trigger stays faint while highlighted.
        var renderer = gameObject.GetComponentInChildren<MeshRenderer>();
        Color color = highlightedHaloColor;
        color.a = Trigger.Visible ? 1f : _invisibleHaloAlpha;
        renderer.material.color = color;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SettleColor();
    }
}
