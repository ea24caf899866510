/*
 * Validates a camera pivot. Its local position must be zero and its local rotation identity. If a
 * joint is assigned, it must lock X and Z linear motion and Y angular motion, and limit X and Z
 * angular motion. Each failed check writes ValidateMsg before returning false, and base validation
 * runs only once every check here passes.
 */
using UnityEngine;

public class CameraPivotDescritor : BaseVehicleDescriptor
{
    [NotNull]
    public ConfigurableJoint joint;

    public override bool ValidateDescriptor()
    {
        // A null joint skips the joint checks entirely, so only the transform and base checks
        // apply.
        if (joint != null && !CheckJoint())
        {
            return false;
        }

        if (!CheckTransform())
        {
            return false;
        }

        return base.ValidateDescriptor();
    }

    private bool CheckJoint()
    {
        return CheckLocked();
    }

    private bool CheckLocked()
    {
        bool isLockedAngulars = joint.angularXMotion == ConfigurableJointMotion.Limited && joint.angularYMotion == ConfigurableJointMotion.Locked && joint.angularZMotion == ConfigurableJointMotion.Limited;
        bool isLockedLinears = joint.xMotion == ConfigurableJointMotion.Locked && joint.zMotion == ConfigurableJointMotion.Locked;

        if (!isLockedLinears)
        {
            ValidateMsg = "Motion Lock Error. Please check";
        }

        // When both linear and angular checks fail, this message overwrites the motion one, so
        // only the rotation error is reported.
        if (!isLockedAngulars)
        {
            ValidateMsg = "Rotation Lock Error. Please check";
        }

        return isLockedLinears && isLockedAngulars;
    }

    private bool CheckTransform()
    {
        if (transform.localPosition != Vector3.zero)
        {
            ValidateMsg = "Position must be (0, 0, 0)";
            return false;
        }

        if (transform.localRotation != Quaternion.identity)
        {
            ValidateMsg = "Rotation must be (0, 0, 0)";
            return false;
        }

        return true;
    }
}
