/*
 * Lists SignalValue entries, each an input action with a graphic value, for a control moved along
 * ButtonAxis.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableAxisMultiplePositionsDescriptor : VehicleMovableDescriptor
    {
        public override Type Handler => typeof(VehicleMovableAxisMultiplePositionsComponent);

        public Axis ButtonAxis = Axis.Y;
        public List<SignalValue> Values = new List<SignalValue>();
    }
}
