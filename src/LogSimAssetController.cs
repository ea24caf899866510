/*
 * Binds one log-sim asset record to its scene object and editor panel. InitItem finds the record
 * by the number after the last underscore in this object's name. Panel callbacks (SetName,
 * SetEnabled) write into that record, and MoveItem and RotateItem copy the parent object's
 * transform into it. AddItemToXML and DeleteItemFromXML register or remove both the record and the
 * root object with the asset manager. DeleteItem goes through the scene service, while
 * DeleteAndDestroyItem removes the record and destroys the parent.
 */
using System.Linq;
using TrainingManager;
using TellaDor.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LogSimAssetController : ItemController
{
    /// <summary>
    /// Numeric id parsed from an object name; it keys lookups and deletions in
    /// TMLogSimAssetsManager.
    /// </summary>
    protected int _aId;
    private TMLogSimAsset _logSimAsset;

    [Header("LogSimAsset")]
    [SerializeField] protected Toggle enableToggle;

    public TMLogSimAsset LogSimAsset
    {
        get => _logSimAsset;
        set => _logSimAsset = value;
    }

    public override void InitItem()
    {
        // Example: a name ending in "_12" gives id 12. Split always yields at least one element,
        // so Last does not throw, but a non-numeric suffix makes Convert.ToInt32 throw a
        // FormatException.
        string[] nameSplit = gameObject.name.Split('_');
        _aId = System.Convert.ToInt32(nameSplit.Last());
        _logSimAsset = _tmGlobalService.TMLogSimAssetsManager.GetItem(_aId);
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject.transform.parent.gameObject, TMItemType.LogSimAsset, _logSimAsset.Guid);
    }

    public override void DeleteAndDestroyItem()
    {
        AddScriptsToRemove(_logSimAsset.Scripts);
        _tmGlobalService.TMLogSimAssetsManager.DeleteItem(_aId);
        Destroy(gameObject.transform.parent.gameObject);

    }
    public override void UpdateValues()
    {
        internVariable.text = _logSimAsset.Name;
        enableToggle.isOn = _logSimAsset.Enabled;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        nameDisplay.text = InternVariable;
    }

    public void SetName()
    {
        _logSimAsset.Name = internVariable.text;
        nameDisplay.text = InternVariable;
    }

    public virtual void SetEnabled()
    {
        _logSimAsset.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
    }

    public virtual void Restore(TMLogSimAsset logSimAsset)
    {
        // ReadScripts runs against the asset passed in; InitItem then replaces _logSimAsset with
        // the manager's record for the id in the object's name.
        _logSimAsset = logSimAsset;
        ReadScripts();
        InitItem();
    }
    public override void SaveScripts()
    {
        mojoController.SaveScripts(_logSimAsset.Scripts, gameObject.name);
    }
    public override void ReadScripts()
    {
        mojoController.ReadScripts(_logSimAsset.Scripts);
    }
    public override void MoveItem()
    {
        _logSimAsset.Position = gameObject.transform.parent.position;
    }
    public override void RotateItem()
    {
        _logSimAsset.Angle = gameObject.transform.parent.rotation.eulerAngles;
    }
    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(_logSimAsset.Scripts);
        // Unlike InitItem, which uses this object's own name, this takes the id from the root
        // object's name.
        string[] nameSplit = gameObject.transform.root.gameObject.name.Split('_');
        _aId = System.Convert.ToInt32(nameSplit.Last());
        _tmGlobalService.TMLogSimAssetsManager.DeleteItem(_aId);
        _tmGlobalService.TMLogSimAssetsManager.RemoveObject(gameObject.transform.root.gameObject);

        RemoveOutline();
    }

    private void RemoveOutline()
    {
        gameObject.transform.root.gameObject.GetComponentInChildren<OutlineTM>()?.OnPointerExit(null); //Undo the hover effect in the case of not having clicked the item being hovered.
    }

    public override void ShowMoveGizmo()
    {
        _tmSceneService.ShowMoveGizmo(gameObject.transform.root.gameObject);
    }

    public override void ShowRotationGizmo()
    {
        _tmSceneService.ShowRotationGizmo(gameObject.transform.root.gameObject);
    }

    public override void AddItemToXML()
    {
        _tmGlobalService.TMLogSimAssetsManager.AddOrModify(_logSimAsset);
        _tmGlobalService.TMLogSimAssetsManager.AddObject(gameObject.transform.root.gameObject);
    }
}
