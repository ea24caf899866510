/*
 * Publishes engine torque, RPM, power and load, plus two status flags: EngineRunning follows
 * IsWorking alone, while MotorStatus is true only when the engine is working and not stalled.
 */
namespace TellaDor.Services.Bus
{
    public class EngineWriter : ComponentWriter<VehicleDynamics.IEngine, EngineWriter>, IBusWriter {
        public void Write() {
            bus.Write(DataBusKey.EngineTorque, component.Torque());
            bus.Write(DataBusKey.RPM, component.Rpm());
            bus.Write(DataBusKey.MotorStatus, component.IsWorking() && !component.IsStalled());
            bus.Write(DataBusKey.EngineRunning, component.IsWorking());
            bus.Write(DataBusKey.EnginePower, component.Power());
            bus.Write(DataBusKey.EngineLoad, component.EngineLoad());
        }
        public void Dispose()
        { }
    }
}
