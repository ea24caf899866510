/*
 * Undoable scaling that sets an object's local scale to the new or the original value and then
 * calls ScaleItem on its ItemController.
 */
using TMCommand;
using UnityEngine;

public class ScaleItemCommand : ITMCommand
{
    private GameObject targetObject;
    private Vector3 originalScale, newScale;
    private ItemController itemController;
    public ScaleItemCommand(GameObject targetObject, Vector3 originalScale, Vector3 newScale)
    {
        this.targetObject = targetObject;
        this.originalScale = originalScale;
        this.newScale = newScale;
        // The controller is searched on the object and its parents first, then in its children, so
        // scaling a child part still reaches the item's controller. An error is logged only if
        // both searches fail, and scaling then proceeds without the ScaleItem call.
        itemController = targetObject.GetComponentInParent<ItemController>();
        if(itemController == null)
        {
            itemController = targetObject.GetComponentInChildren<ItemController>();
            if(itemController == null)
            {
                Debug.LogError("Could not find target object's ItemController");
            }
        }
    }

    public void Execute()
    {
        targetObject.transform.localScale = newScale;
        if (itemController != null)
        {
            itemController.ScaleItem();
        }
    }

    public void Undo()
    {
        targetObject.transform.localScale = originalScale;
        if (itemController != null)
        {
            itemController.ScaleItem();
        }
    }

    public void Clear() { }
}
