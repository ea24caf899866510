/*
 * Binds a pallet record to its scene object and editor panel. InitItem looks the record up by the
 * number after the last underscore in the object's name. It fills the type dropdown from
 * logsimPallets in list order and spawns the placeholder model for the record's type. Because the
 * dropdown indices follow that order, a pallet's Type is both the dropdown value and the index
 * into logsimPallets.pallets. SetType writes the new index and rebuilds the placeholder.
 */
using System.Collections.Generic;
using System.Linq;
using TrainingManager;
using TellaDor.Services;
using TMPro;
using UnityEngine;
using Zenject;

public class TMPalletController : ItemController
{
    [Inject] private DiContainer container;
    [SerializeField] private TMP_Dropdown typeDropdown;
    [SerializeField] private TMLogSimPallets logsimPallets;

    private TMPallet tmPallet;
    /// <summary>
    /// Child object that shows the model for the current type; each UpdatePlaceholder call replaces
    /// it.
    /// </summary>
    private GameObject placeholder;

    public override void InitItem()
    {
        int palletId = System.Convert.ToInt32(gameObject.name.Split('_').Last());
        tmPallet = _tmGlobalService.TMPalletsManager.GetItem(palletId);
        
        FillDropdownOptions();
        UpdatePlaceholder();
    }

    private void FillDropdownOptions()
    {
        List<string> options = new List<string>();
        foreach (TMLogSimPallets.TMPalletDescriptor _ in logsimPallets.pallets)
        {
            options.Add(_.palletNameUI);
        }

        typeDropdown.AddOptions(options);
    }

    public override void MoveItem()
    {
        tmPallet.Position = gameObject.transform.position;
    }

    public override void SaveScripts()
    {
        mojoController.SaveScripts(tmPallet.Scripts, gameObject.name);
    }

    public override void ReadScripts()
    {
        mojoController.ReadScripts(tmPallet.Scripts);
    }

    public override void RotateItem()
    {
        tmPallet.Angle = gameObject.transform.rotation.eulerAngles;
    }

    public override void UpdateValues()
    {
        internVariable.text = tmPallet.Name;
        typeDropdown.value = tmPallet.Type;
        nameDisplay.text = InternVariable;
    }

    public void Restore(TMPallet tmPallet)
    {
        this.tmPallet = tmPallet;
        // InitItem runs first here, so ReadScripts reads the scripts of the manager's record
        // rather than those of the one passed in.
        InitItem();
        ReadScripts();
    }

    public void SetName()
    {
        tmPallet.Name = internVariable.text;
        nameDisplay.text = InternVariable;
    }

    public void SetType()
    {
        tmPallet.Type = typeDropdown.value;
        UpdatePlaceholder();
    }

    private void UpdatePlaceholder()
    {
        if (placeholder != null)
        {
            Destroy(placeholder);
        }

        // Destroy is deferred to the end of the frame, so the old and new placeholders exist
        // together briefly. The prefab is instantiated through the Zenject container, which
        // injects into the new object.
        placeholder = container.InstantiatePrefab(logsimPallets.pallets[tmPallet.Type].placeholderGO);
        // SetParent keeps the world pose by default, which would change the local rotation. The
        // prefab's own rotation is therefore saved and reapplied relative to the pallet, and the
        // position is zeroed so it sits on the pallet.
        var localRotation = placeholder.transform.localRotation;
        placeholder.transform.SetParent(gameObject.transform);
        placeholder.transform.localPosition = Vector3.zero;
        placeholder.transform.localRotation = localRotation;

        var placeholderGoScript = placeholder.GetComponentInChildren<TMSpecialComponents>();
        if (placeholderGoScript != null)
        {
            placeholderGoScript.AddComponents();
        }
        else
        {
            Debug.LogError("The placeholder for " + logsimPallets.pallets[tmPallet.Type].palletNameUI +
                           " has no TMSpecialComponent attached");
        }
    }

    public override void DeleteAndDestroyItem()
    {
        _tmGlobalService.TMPalletsManager.DeleteItem(tmPallet.Id);
        Destroy(gameObject);
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject, TMItemType.Pallet, "");
    }

    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(tmPallet.Scripts);
        _tmGlobalService.TMPalletsManager.DeleteItem(tmPallet.Id);
        _tmGlobalService.TMPalletsManager.RemoveObject(gameObject);
    }

    public override void AddItemToXML()
    {
        _tmGlobalService.TMPalletsManager.AddOrModify(tmPallet);
        _tmGlobalService.TMPalletsManager.AddObject(gameObject);
    }
}
