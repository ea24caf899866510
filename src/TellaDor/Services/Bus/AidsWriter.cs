/*
 * Publishes the driving aids' states to the data bus on each Write: differential lock, ABS, ASR
 * and ESP activity, their engaged or enabled flags, and the ABS input.
 */
namespace TellaDor.Services.Bus
{
    public class AidsWriter : ComponentWriter<VehicleDynamics.IAids, AidsWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.DifferentialLock, component.IsDifferentialLockActive);
            bus.Write(DataBusKey.Abs, component.IsAbsActive);
            bus.Write(DataBusKey.Asr, component.IsAsrActive);
            bus.Write(DataBusKey.Esp, component.IsEspActive);
            bus.Write(DataBusKey.AsrEngaged, component.IsAsrEngaged);
            bus.Write(DataBusKey.EspEngaged, component.IsEspEngaged);
            bus.Write(DataBusKey.AbsEnabled, component.IsAbsEnabled);
            // The ABS lamp key carries the inverse of IsAbsActive, so the lamp value is true while
            // ABS is inactive.
            bus.Write(DataBusKey.LedAbs, !component.IsAbsActive);
            bus.Write(DataBusKey.AbsInput, component.AbsInput);
        }
        public void Dispose()
        {
        }
    }
}
