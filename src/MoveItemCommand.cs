/*
 * Undoable move of a scene object between two stored positions. Both Execute and Undo set the
 * world position and then have the ItemController found under the object record the move.
 */
using TMCommand;
using UnityEngine;

public class MoveItemCommand : ITMCommand
{
    private GameObject targetObject;
    private Vector3 originalPosition, newPosition;
    private ItemController itemController;
    /// <summary>
    /// No error is logged when the controller is missing; the position still changes and only the
    /// MoveItem call is skipped.
    /// </summary>
    public MoveItemCommand(GameObject targetObject, Vector3 originalPosition, Vector3 newPosition)
    {
        this.targetObject = targetObject;
        this.originalPosition = originalPosition;
        this.newPosition = newPosition;
        itemController = targetObject.GetComponentInChildren<ItemController>();
    }

    public void Execute()
    {
        targetObject.transform.position = newPosition;
        if(itemController != null)
            itemController.MoveItem();
    }

    public void Undo()
    {
        targetObject.transform.position = originalPosition;
        if(itemController != null)
            targetObject.GetComponentInChildren<ItemController>().MoveItem();
    }

    public void Clear(){}
}
