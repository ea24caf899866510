/*
 * Camera pivot descriptor whose validation always succeeds, bypassing the joint, transform and
 * base checks.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class NoJointPivotDescriptor : CameraPivotDescritor
{
    public override bool ValidateDescriptor()
    {
        return true;
    }
}
