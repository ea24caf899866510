/*
 * Settings that map input between a bottom and a top Vector3 graphic value;
 * VehicleHandlesVehicleBehaviour builds a VehicleMovableAxisContinousVector3Component from them.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public sealed class VehicleMovableAxisContinousVector3Descriptor : VehicleMovableDescriptor
    {
        public override Type Handler => typeof(VehicleMovableAxisContinousVector3Component);

        [SerializeField]
        public FloatVector3Pair TopValue = new FloatVector3Pair(0.0f, Vector3.zero);
        
        [SerializeField]
        public FloatVector3Pair BottomValue = new FloatVector3Pair(0.0f, Vector3.zero);
    }
}
