/*
 * Undoable rotation that sets an object's world rotation to either the stored new quaternion or
 * the original one. After each change it calls RotateItem on the ItemController found under the
 * object.
 */
using TMCommand;
using UnityEngine;

public class RotateItemCommand : ITMCommand
{
    private GameObject targetObject;
    private Quaternion originalRotation, newRotation;
    private ItemController itemController;

    public RotateItemCommand(GameObject gameObject, Quaternion originalRotation, Quaternion newRotation)
    {
        this.targetObject = gameObject;
        this.originalRotation = originalRotation;
        this.newRotation = newRotation;
        itemController = targetObject.GetComponentInChildren<ItemController>();
        // A missing controller is only logged, not as an error. The rotation still applies, and
        // RotateItem is skipped.
        if(itemController == null)
        {
            Debug.Log("Could not find target object's ItemController");
        }
    }

    public void Execute()
    {
        targetObject.transform.rotation = newRotation;
        if(itemController != null)
            itemController.RotateItem();
    }

    public void Undo()
    {
        targetObject.transform.rotation = originalRotation;
        if(itemController != null)
            itemController.RotateItem();
    }

    public void Clear(){}
}
