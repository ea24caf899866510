/*
 * Binds one scene object's options panel to a TMAsset record in the global assets manager. The
 * record is found by the number after the last underscore in a game object's name. InitItem
 * resolves that id and record, then the setters, move/rotate and script calls copy values between
 * the UI, the scene transform and the record. Restore assigns the given record but then calls
 * InitItem, which replaces _asset with the manager's entry for _aId.
 */
using System.Linq;
using TMPro;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;

public class AssetController : ItemController
{
    protected int _aId;

    [Header("Asset")]
    [SerializeField] protected Toggle enableToggle;

    private TMAsset _asset;
    public TMAsset Asset
    {
        get { return _asset; }
        set { _asset = value; }
    }

    public override void InitItem()
    {
        // Takes the text after the last underscore, so "Crate_12" gives 12. Convert.ToInt32 throws
        // FormatException if that part is not numeric.
        var aName = gameObject.name.Split('_');
        _aId = System.Convert.ToInt32(aName.Last());
        _asset = _tmGlobalService.TMAssetsManager.GetItem(_aId);
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject.transform.parent.gameObject, TellaDor.Services.TMItemType.Asset, _asset.Guid);
    }

    public override void DeleteAndDestroyItem()
    {
        // The scripts are queued before the record is deleted, while their file names can still be
        // read through _asset.
        AddScriptsToRemove(_asset.Scripts);
        _tmGlobalService.TMAssetsManager.DeleteItem(_aId);

        // Destroys the parent object, which also destroys this child object and its panel.
        Destroy(gameObject.transform.parent.gameObject);
    }

    public override void UpdateValues()
    {
        internVariable.text = _asset.Name;
        enableToggle.isOn = _asset.Enabled;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();

        // Shows the input field text, which was just set to the asset name.
        nameDisplay.text = InternVariable;
    }

    public void SetName()
    {
        _asset.Name = internVariable.text;
        nameDisplay.text = InternVariable;
    }

    public virtual void SetEnabled()
    {
        _asset.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
    }

    public virtual void Restore(TMAsset asset)
    {
        _asset = asset;
        ReadScripts();
        InitItem();
    }

    public override void SaveScripts()
    {
        mojoController.SaveScripts(_asset.Scripts, name);
    }

    public override void ReadScripts()
    {
        mojoController.ReadScripts(_asset.Scripts);
    }

    public override void MoveItem()
    {
        // Stores the parent's world position, not this object's.
        _asset.Position = gameObject.transform.parent.position;
    }

    public override void RotateItem()
    {
        _asset.Angle = gameObject.transform.parent.rotation.eulerAngles;
    }

    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(_asset.Scripts);

        // Here the id comes from the root object's name, not this object's name as in InitItem.
        var aName = transform.root.gameObject.name.Split('_');
        _aId = System.Convert.ToInt32(aName.Last());
        _tmGlobalService.TMAssetsManager.DeleteItem(_aId);
        _tmGlobalService.TMAssetsManager.RemoveObject(transform.root.gameObject);

        RemoveOutline();
    }

    private void RemoveOutline()
    {
        // Sends a pointer exit with null event data to the first OutlineTM under the root. The ?.
        // skips the call when there is none.
        gameObject.transform.root.gameObject.GetComponentInChildren<OutlineTM>()?.OnPointerExit(null);
    }

    public override void ShowMoveGizmo()
    {
        _tmSceneService.ShowMoveGizmo(transform.root.gameObject);
    }

    public override void ShowRotationGizmo()
    {
        _tmSceneService.ShowRotationGizmo(transform.root.gameObject);
    }

    public override void AddItemToXML()
    {
        _tmGlobalService.TMAssetsManager.AddOrModify(_asset);
        _tmGlobalService.TMAssetsManager.AddObject(transform.root.gameObject);
    }
}
