/*
 * Copies the fork lifter component's lift, tilt, side-shift and forward-shift values, plus the
 * loaded mass, onto the data bus on each Write call. Dispose holds nothing to release.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class AGXForkWriter : ComponentWriter<ILifter, AGXForkWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.Lift, component.LiftValue);
            bus.Write(DataBusKey.Tilt, component.TiltValue);
            bus.Write(DataBusKey.SideShift, component.SideShiftValue);
            bus.Write(DataBusKey.ForwardShift, component.ForwardShiftValue);
            bus.Write(DataBusKey.MassLoaded, component.MassLoaded);
        }
        public void Dispose()
        { }
    }
}
