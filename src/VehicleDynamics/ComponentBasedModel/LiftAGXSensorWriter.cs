/*
 * Copies four lift sensor controller readings onto the data bus each time Write runs. Dispose is
 * empty because this class adds no subscriptions of its own.
 */
using UnityEngine;
using TellaDor.Services.Bus;
using TellaDor.Services;
using Valve.VR;

namespace VehicleDynamics.ComponentBasedModel {
    public class LiftAGXSensorWriter : ComponentWriter<ILiftAGXSensorController, LiftAGXSensorWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.LiftDisplacement, component.LifterTotalDisplacement());
            bus.Write(DataBusKey.WheelDeltaAngle, component.WheelTotalEuler());
            bus.Write(DataBusKey.MotionWheelCurrentAngle, component.MotionWheelCurrentAngle());
            bus.Write(DataBusKey.FLWheelMode, component.FLWheelMode());
        }

        public void Dispose() { }
    }
}
