/*
 * Same menu as the assets panel, but picked prefabs are created as Indication items instead of
 * Asset items.
 */
using TellaDor.Services;
using UnityEngine;

public class IndicationsPanelController : AssetsPanelController
{
    protected override void AddItem(GameObject prefab)
    {
        var instancePosition = _addItemController.transform.position;
        var cmd = new CreateItemCommand(prefab, TMItemType.Indication, instancePosition, _tmSceneService);
        _tmSceneService.Execute(cmd);

        SetInputMapsEnabled(true);
    }
}
