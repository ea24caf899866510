/*
 * Camera pivot descriptor whose validation always succeeds, bypassing the joint, transform and
 * base checks.
 */
using UnityEngine;
using Zenject;
using Sirenix.OdinInspector;
using VehicleDynamics;
public class PICameraPivotDescritor : CameraPivotDescritor
{

    public override bool ValidateDescriptor()
    {
        return true;
    }
}
