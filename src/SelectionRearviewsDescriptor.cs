/*
 * Requires two non-empty skinned mesh renderer lists with no null entries, and reports the first
 * problem found. OnValidate runs the same check whenever the component is edited and logs an error
 * that points at the GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class SelectionRearviewsDescriptor : BaseVehicleDescriptor
{
    public List<SkinnedMeshRenderer> selectionRearviews = new List<SkinnedMeshRenderer>();
    public List<SkinnedMeshRenderer> rearviewsObjects = new List<SkinnedMeshRenderer>();

    public override bool ValidateDescriptor()
    {
        // Both lists are checked for emptiness before any entry is inspected. An empty second list
        // is therefore reported even if the first list holds nulls.
        if (ObjectUtil.IsNull(selectionRearviews) || selectionRearviews.Count == 0)
        {
            ValidateMsg = "Selection Rearviews list in SelectionRearviews descriptor is empty. Please fill";
            return false;
        }
        if (ObjectUtil.IsNull(rearviewsObjects) || rearviewsObjects.Count == 0)
        {
            ValidateMsg = "Rearviews list in Rearviews descriptor is empty. Please fill";
            return false;
        }
        for (int i = 0; i < selectionRearviews.Count; ++i)
        {
            // Unity's == null also catches references to destroyed objects.
            if (selectionRearviews[i] == null)
            {
                ValidateMsg = "Selection Rearview: " + i + " is null. Please check";
                return false;
            }
        }
        for (int i = 0; i < rearviewsObjects.Count; ++i)
        {
            if (rearviewsObjects[i] == null)
            {
                ValidateMsg = "Rearview Object: " + i + " is null. Please check";
                return false;
            }
        }
        return base.ValidateDescriptor();
    }

    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("Rearview Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }
}
