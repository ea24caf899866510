/*
 * Requires a wiper Animator to be assigned before deferring to base validation, and reports an
 * empty descriptor otherwise.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class VehicleWipersDescriptor : BaseVehicleDescriptor
{
    public Animator WiperAnimator;
    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(WiperAnimator))
        {
            ValidateMsg = "Wipers descriptor is empty. Please fill";
            return false;
        }
        return base.ValidateDescriptor();
    }
}
