/*
 * Adds a log-sim asset by running a CreateItemCommand through the scene service at the add-item
 * controller's position, then turns the input maps back on.
 */
using TrainingManager;
using TellaDor.Services;
using UnityEngine;

public class LogSimAssetsPanelController : AssetsPanelController
{
    protected override void AddItem(GameObject prefab)
    {
        var position = _addItemController.transform.position;
        var createItemCommand = new CreateItemCommand(prefab, TMItemType.LogSimAsset, position, _tmSceneService);
        _tmSceneService.Execute(createItemCommand);
        SetInputMapsEnabled(true);
    }
}
