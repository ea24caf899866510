#pragma warning disable 649 

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This Descriptor is not like the others. Is attached to a GameObject with a Vehicle component.
/// </summary>
[DisallowMultipleComponent]
public class InteriorDescriptor : BaseVehicleDescriptor
{
	public List<Transform> rearviews = new List<Transform>();

    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(rearviews) || rearviews.Count == 0)
        {
            ValidateMsg = "Rearviews list in Interior descriptor is empty. Please fill";
            return false;
        }
        else
        {
            return base.ValidateDescriptor();
        }
    }
} // END of InteriorDescriptor class
