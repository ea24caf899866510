/*
 * Validates that a smoke prefab is assigned before deferring to base validation; the smoke
 * position offset defaults to the origin.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class OverHeatSmokeDescriptor : BaseVehicleDescriptor
{
    public GameObject smokePrefab;
    public Vector3 smokePosition = Vector3.zero;

    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(smokePrefab))
        {
            ValidateMsg = "There is no smoke prefab attached to OverHeat Smoke Descriptor. Please fill";
            return false;
        }
        return base.ValidateDescriptor();
    }
}
