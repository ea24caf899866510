/*
 * Requires a non-empty list of rotating light container transforms with no null entries;
 * OnValidate logs an error naming the GameObject when the check fails.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class SelectionRotatingLightContainerDescriptor : BaseVehicleDescriptor
{
    public System.Collections.Generic.List<Transform> selectionRotatingLightContainers =
        new System.Collections.Generic.List<Transform>();

    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(selectionRotatingLightContainers) ||
            selectionRotatingLightContainers.Count == 0)
        {
            ValidateMsg = "Selection rotating lights list in selectionRotatingLightContainers descriptor is empty. Please fill";
            return false;
        }
        for (int i = 0; i < selectionRotatingLightContainers.Count; ++i)
        {
            // The index in the message is zero-based, so the third slot reports as 2.
            if (selectionRotatingLightContainers[i] == null)
            {
                ValidateMsg = "Selection rotating light container: " + i + " is null. Please check";
                return false;
            }
        }
        return base.ValidateDescriptor();
    }

    /// <summary>
    /// Unity calls this in the editor after inspector changes, so problems show up as soon as the
    /// list is edited.
    /// </summary>
    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("Rotating Light Containers Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }
}
