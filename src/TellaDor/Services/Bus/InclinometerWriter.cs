/*
 * Writes the inclinometer's current and maximum rolling and pitching to the bus on each Write
 * call, along with its grade.
 */
namespace TellaDor.Services.Bus {
    using VehicleDynamics;

    public class InclinometerWriter : ComponentWriter<IInclinometer, InclinometerWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.Rolling, component.Rolling);
            bus.Write(DataBusKey.Pitching, component.Pitching);
            bus.Write(DataBusKey.MaxRolling, component.MaxRolling);
            bus.Write(DataBusKey.MaxPitching, component.MaxPitching);
            // Grade is rounded to two decimals before writing, so 3.14159 goes out as 3.14.
            bus.Write(DataBusKey.InclinometerGrade, ((float)System.Math.Round (component.Grade,2)));
        }

        public void Dispose()
        {

        }
    }
}
