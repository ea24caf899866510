/*
 * Writes the right and left stabilizer position ratios to separate bus keys each time Write is
 * called.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class StabilizersWriter : ComponentWriter<IStabilizers, StabilizersWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.RightStabilizerRatio, component.RightPositionRatio);
            bus.Write(DataBusKey.LeftStabilizerRatio, component.LeftPositionRatio);
        }

        public void Dispose()
        {

        }
    }
}
