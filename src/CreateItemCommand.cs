/*
 * Undoable creation of a scene item. The first Execute has the scene service build the item from
 * the prefab at the stored position, using the prefab's own rotation, and caches the
 * ItemController found under it. Undo hides the item and removes it from the XML. A later Execute
 * shows and re-adds that same object rather than building another. Clear updates the controller's
 * values and then destroys the item.
 */
using TellaDor.Services;
using TMCommand;
using UnityEngine;

public class CreateItemCommand : ITMCommand
{
    private GameObject item;
    private readonly GameObject basePrefab;
    private readonly TMItemType type;
    private Vector3 position;
    
    private ITrainingManagerEditorSceneService tmSceneService;
    private ItemController itemController;
	
    public CreateItemCommand(GameObject prefab, TMItemType type, 
                                    Vector3 position, ITrainingManagerEditorSceneService tmSceneService)
    {
        basePrefab = prefab;
        this.type = type;
        this.position = position;
        this.tmSceneService = tmSceneService;
    }

    public void Execute()
    {
        // The item is null only before the first Execute, so redo after Undo reuses the existing
        // object.
        if(item == null)
        {
            item = tmSceneService.CreateItem(basePrefab, type, position, basePrefab.transform.rotation);
            itemController = item.GetComponentInChildren<ItemController>();
            if(itemController == null)
            {
                Debug.LogError("Could not find ItemController for the created item");
                return;
            }
        }
        else if(!item.activeSelf)
        {
            item.SetActive(true);
            if(itemController != null)
                itemController.AddItemToXML();
        }
    }

    public void Undo()
    {
        item.SetActive(false);
        if(itemController != null)
            itemController.DeleteItemFromXML();
    }

    public void Clear()
    {
        itemController.UpdateValues();
        itemController.DeleteAndDestroyItem();
    }
}
