/*
 * Publishes the ramp's main state on each Write call, both as a raw integer and as an extended
 * flag, plus the retracting-failed flag.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class RampWriter : ComponentWriter<IRampControl, RampWriter>, IBusWriter
    {
        public void Write()
        {
            // Any state other than Retracted counts as extended.
            bus.Write(DataBusKey.ExtendedRamp, !component.MainState.Equals(RampControl.State.Retracted));
            bus.Write(DataBusKey.StatusRamp,   (int)component.MainState);
            bus.Write(DataBusKey.IsRetractingFailed, component.IsRetractingFailed);
        }

        public void Dispose()
        {

        }
    }
}
