/*
 * Writes whether the fork is side shifting, forward shifting, lifting or tilting, reusing the same
 * keys that AGXForkWriter fills with numeric fork values.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class ForkControllerWriter : ComponentWriter<IFork, ForkControllerWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.SideShift, component.IsSideShifting);
            bus.Write(DataBusKey.ForwardShift, component.IsForwardShifting);
            bus.Write(DataBusKey.Lift, component.IsLifting);
            bus.Write(DataBusKey.Tilt, component.IsTitling);
        }
        public void Dispose()
        { }
    }
}
