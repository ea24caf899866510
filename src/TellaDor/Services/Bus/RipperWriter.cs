/*
 * Writes the ripper's lift and tilt positions and its inputs-blocked flag to the bus each time
 * Write is called.
 */
namespace TellaDor.Services.Bus {

    using VehicleDynamics;

    public class RipperWriter : ComponentWriter<IRipper, RipperWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.RipperLift, component.LiftPosition);
            bus.Write(DataBusKey.RipperTilt, component.TiltPosition);
            
            bus.Write(DataBusKey.InputsBlocked, component.InputsBlocked);
        }

        public void Dispose()
        {

        }
    }
}
