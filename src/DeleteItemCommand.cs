/*
 * Undoable deletion that only hides the item and drops it from the XML, so Undo can show it and
 * add it back. The ItemController is looked up once, under the item, at construction. Clear does
 * nothing and leaves the object in the scene.
 */
using TMCommand;
using UnityEngine;

public class DeleteItemCommand : ITMCommand
{
    private GameObject item;
    private ItemController itemController;
    public DeleteItemCommand(GameObject item)
    {
        this.item = item;
        itemController = item.GetComponentInChildren<ItemController>();
        if(itemController == null)
        {
            Debug.LogError("Could not find ItemController for the target object");
        }
    }

    public void Execute()
    {
        item.SetActive(false);
        if(itemController != null)
            itemController.DeleteItemFromXML();
    }

    public void Undo()
    {
        item.SetActive(true);
        if(itemController != null)
            itemController.AddItemToXML();
    }

    public void Clear(){}
}
