/*
 * Activates the optional objects only in instructor mode, and only when the billboard setting is
 * not "NONE".
 */
using System;
using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

public class PIDescriptor : OptionalGameObjectsDescriptor
{
    [Inject] private ISimulatorModes simMode;
    [Inject] private IConfiguration _configuration = null;

    public override void Apply()
    {
        // This is set on every call, so a condition passed through Apply(Func) is replaced by
        // IsPi.
        condition = IsPi;
        base.Apply();
    }

    private bool IsPi()
    {
        return simMode.IsInstructorMode() && IsInstructorWithBillboard();
    }

    private bool IsInstructorWithBillboard()
    {
        if (ObjectUtil.IsNotNull(_configuration))
        {
            _configuration.TryGetValue("Product_InstVehicle_Billboard", out string billboardInstStatus);
            return !"NONE".Equals(billboardInstStatus);
        }
        else
        {
            // Without an injected configuration, the billboard is treated as present.
            return true;
        }
    }
}
