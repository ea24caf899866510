/*
 * Binds a spawn-point record to its scene object and editor panel, finding it by the number after
 * the last underscore in the object's name. Panel callbacks write the name, enabled and initial
 * flags into the record and save it at once with AddOrModify. Showing a move or rotation gizmo
 * turns off the icon canvas raycaster. MoveItem or RotateItem turns it back on after copying the
 * transform into the record.
 */
using System.Linq;
using TrainingManager;
using MojoSharp.SmartObjects;
using TellaDor.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SmartSpawnPoint))]
public class SpawnPointController : ItemController
{
    [SerializeField] private Canvas iconCanvas;

    [SerializeField]
    private GraphicRaycaster iconCanvasRaycaster;

    [Header("Spawnpoint")] [SerializeField]
    private Toggle initialToggle;

    [SerializeField] private Toggle enableToggle;

    private int _spId;
    private TMSpawnPoint _sp;

    public TMSpawnPoint SpawnPoint => _sp;

    public override void InitItem()
    {
        string[] nameSplit = gameObject.name.Split('_');
        _spId = System.Convert.ToInt32(nameSplit.Last());
        _sp = _tmGlobalService.TMSpawnPointsManager.GetItem(_spId);
        // Each InitItem call, including the one inside Restore, points the icon canvas at the
        // first Camera found under the camera service's main camera object.
        SetIconCanvasCamera();
    }

    private void SetIconCanvasCamera()
    {
        iconCanvas.worldCamera = cameraService.MainCamera.GetComponentInChildren<Camera>();
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject, TMItemType.SpawnPoint, "");
    }

    public override void DeleteAndDestroyItem()
    {
        AddScriptsToRemove(_sp.Scripts);
        _tmGlobalService.TMSpawnPointsManager.DeleteItem(_spId);
        Destroy(gameObject);
    }

    public override void UpdateValues()
    {
        internVariable.text = _sp.Name;
        // Assigning a different isOn value raises the toggle's onValueChanged event; the
        // background is refreshed afterwards whether or not the value changed.
        if (initialToggle.isOn != _sp.InitialSpawnPoint)
        {
            initialToggle.isOn = _sp.InitialSpawnPoint;
        }

        initialToggle.GetComponent<ItemToggleController>().ChangeBackground();
        if (enableToggle.isOn != _sp.Enabled)
        {
            enableToggle.isOn = _sp.Enabled;
        }

        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        nameDisplay.text = InternVariable;
    }

    public void Restore(TMSpawnPoint sp)
    {
        _sp = sp;
        // ReadScripts uses the record passed in; InitItem then replaces _sp with the manager's
        // record for the id in the object's name.
        ReadScripts();
        InitItem();
    }

    public override void SaveScripts()
    {
        mojoController.SaveScripts(_sp.Scripts, gameObject.name);
    }

    public override void ReadScripts()
    {
        mojoController.ReadScripts(_sp.Scripts);
    }

    public void SetName()
    {
        _sp.Name = internVariable.text;
        _tmGlobalService.TMSpawnPointsManager.AddOrModify(_sp);
        nameDisplay.text = InternVariable;
    }

    public void SetEnabled()
    {
        _sp.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        _tmGlobalService.TMSpawnPointsManager.AddOrModify(_sp);

    }

    public void SetIsInitial()
    {
        _sp.InitialSpawnPoint = initialToggle.isOn;
        initialToggle.GetComponent<ItemToggleController>().ChangeBackground();
        _tmGlobalService.TMSpawnPointsManager.AddOrModify(_sp);
    }

    public override void MoveItem()
    {
        _sp.Position = gameObject.transform.position;
        iconCanvasRaycaster.enabled = true;
    }

    public override void RotateItem()
    {
        // Keeps only the yaw so the spawn point stays upright: Euler (10, 90, 5) becomes (0, 90,
        // 0), and that flattened angle is what gets stored.
        Quaternion rotation = Quaternion.Euler(0, gameObject.transform.rotation.eulerAngles.y, 0);
        gameObject.transform.rotation = rotation;
        _sp.Angle = gameObject.transform.rotation.eulerAngles;
        iconCanvasRaycaster.enabled = true;
    }

    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(_sp.Scripts);
        string[] nameSplit = gameObject.name.Split('_');
        _spId = System.Convert.ToInt32(nameSplit.Last());
        _tmGlobalService.TMSpawnPointsManager.DeleteItem(_spId);
        _tmGlobalService.TMSpawnPointsManager.RemoveObject(gameObject);

    }

    public override void AddItemToXML()
    {
        _tmGlobalService.TMSpawnPointsManager.AddOrModify(_sp);
        _tmGlobalService.TMSpawnPointsManager.AddObject(gameObject);
    }

    public override void ShowMoveGizmo()
    {
        base.ShowMoveGizmo();
        // The icon canvas takes no raycasts while the gizmo is active; MoveItem and RotateItem
        // switch it back on.
        iconCanvasRaycaster.enabled = false;
    }

    public override void ShowRotationGizmo()
    {
        base.ShowRotationGizmo();
        iconCanvasRaycaster.enabled = false;
    }
}
