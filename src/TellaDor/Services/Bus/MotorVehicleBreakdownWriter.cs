/*
 * Publishes the broken-down flag of every vehicle breakdown to the bus. A static map shared by all
 * instances translates each breakdown Id to its bus key. Write walks whatever list the breakdown
 * controller returns, so the set of keys written depends on which breakdowns the vehicle has.
 * Dispose releases nothing.
 */
namespace TellaDor.Services.Bus
{
    using System.Collections.Generic;
    using VehicleDynamics.Breakdown;

    public class MotorVehicleBreakdownWriter : ComponentWriter<IBreakdownController, MotorVehicleBreakdownWriter>, IBusWriter
    {
        public void Write()
        {
            // Each breakdown's key is looked up with the dictionary indexer. A breakdown whose Id
            // has no entry throws KeyNotFoundException, and the breakdowns after it in the list
            // are not written on that call.
            foreach (Breakdown b in component.GetAllVehicleBreakdowns())
            {
                // The flag is written for every breakdown, broken or not, so a cleared breakdown
                // sets its key back to false.
                bus.Write(_defaultConfiguration[b.Id], b.IsBrokenDown);
            }
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Maps each breakdown Id to its bus key. Most pairs share a name, but LowMotorOilPreassure
        /// goes to LowMotorOilPressure. The map is built once, when the type is first used, and a
        /// new breakdown Id needs an entry here before Write can publish it.
        /// </summary>
        private static Dictionary<Id, DataBusKey> _defaultConfiguration = new Dictionary<Id, DataBusKey>
        {
            {Id.WheelMisalignment, DataBusKey.WheelMisalignment}, 
            {Id.Puncture, DataBusKey.Puncture},
            {Id.SuspensionFailure, DataBusKey.SuspensionFailure},
            {Id.NoFuel, DataBusKey.NoFuel},
            {Id.Overheating, DataBusKey.Overheating},
            {Id.BrakeFailure, DataBusKey.BrakeFailure},
            {Id.LightsFailure, DataBusKey.LightsFailure},
            {Id.GlassBroken, DataBusKey.GlassBroken},
            {Id.LeftMirrorBroken, DataBusKey.LeftMirrorBroken},
            {Id.RightMirrorBroken, DataBusKey.RightMirrorBroken},
            {Id.ClutchBroken, DataBusKey.ClutchBroken},
            {Id.EngineFailure, DataBusKey.EngineFailure},
            {Id.SteeringBroken, DataBusKey.SteeringBroken},
            {Id.FifthWheelBroken, DataBusKey.FifthWheelBroken},
            {Id.DoorBroken, DataBusKey.DoorBroken},
            {Id.DirtyGlass, DataBusKey.DirtyGlass},
            {Id.AbsBroken, DataBusKey.AbsBroken},
            {Id.AsrBroken, DataBusKey.AsrBroken},
            {Id.EspBroken, DataBusKey.EspBroken},
            {Id.FrontBrakeFailure, DataBusKey.FrontBrakeFailure},
            {Id.RearBrakeFailure, DataBusKey.RearBrakeFailure},
            {Id.SnowPlowHydraulicFailure, DataBusKey.SnowPlowHydraulicFailure},
            {Id.TransmissionBroken, DataBusKey.TransmissionBroken},
            {Id.BlowoutLeftTire, DataBusKey.BlowoutLeftTire},
            {Id.ForkliftHydraulicFailure, DataBusKey.ForkliftHydraulicFailure},
            {Id.RotaryLightFailure, DataBusKey.RotaryLightFailure},
            {Id.LiftJoystickFailure, DataBusKey.LiftJoystickFailure},
            {Id.EmptyBatteryFailure, DataBusKey.EmptyBatteryFailure},
            {Id.BatteryOverheating, DataBusKey.BatteryOverheating},
            {Id.HighCoolingLiquidTemperature, DataBusKey.HighCoolingLiquidTemperature},
            {Id.LowMotorOilPreassure, DataBusKey.LowMotorOilPressure},
            {Id.HighMotorOilTemperature, DataBusKey.HighMotorOilTemperature}, 
            {Id.MissingCoolingLiquidTemperatureFeedback, DataBusKey.MissingCoolingLiquidTemperatureFeedback},
            {Id.LowTransmissionOilTemperature, DataBusKey.LowTransmissionOilTemperature},
            {Id.HighHydraulicOilTemperature, DataBusKey.HighHydraulicOilTemperature},
            {Id.HighTracksTension, DataBusKey.HighTracksTension},
            {Id.LowBatteryFailure, DataBusKey.LowBatteryFailure},
            {Id.BatteryFailure, DataBusKey.BatteryFailure},
            {Id.ShotOnArmored, DataBusKey.ShotOnArmored},
        };
    }
}
