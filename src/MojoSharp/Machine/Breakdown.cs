/*
 * Lets scripts damage and repair parts of the main vehicle through its breakdown controller. Break
 * and Repair pop a name, parse it into the breakdown Id enum on the script thread, and queue the
 * controller call on MainThread only when parsing succeeds; a bad name only produces an error log.
 * BreakAll and FixAll take no arguments and call the controller's BreakAll and RepairAll.
 */
using System;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace MojoSharp.Machine
{
    public class Breakdown : Class
    {
        [Inject]
        private IVehicleService vehicleService;

        public Breakdown(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) :
            base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string breakdownId",
            "Breaks something on the vehicle. " +
            "Values: WheelMisalignment - Puncture - SuspensionFailure - NoFuel" +
            "- Overheating - BrakeFailure - LightsFailure - GlassBroken - LeftMirrorBroken" +
            "- RightMirrorBroken - ClutchBroken - EngineFailure - SteeringBroken - FifthWheelBroken" +
            "- DoorBroken - DiryGlass - AbsBroken - AsrBroken - EspBroken - FrontBrakeFailure" +
            "- RearBrakeFailure - SnowPlowHydraulicFailure - TransmissionBroken - BlowoutLeftTire")]
        public void Break()
        {
            var breakdown = Stack.PopString();
            // Enum.TryParse is case-sensitive here, so "Puncture" parses but "puncture" is logged
            // as an error; a numeric string such as "1" also parses, as the enum member with that
            // value.
            if (Enum.TryParse(breakdown, out VehicleDynamics.Breakdown.Id result))
            {
                // MainVehicle is read inside the lambda, so it is resolved when the main thread
                // runs the call, not when the script calls Break.
                MainThread.Execute(() => vehicleService.MainVehicle.BreakdownController.Break(result));
            }
            else
            {
                Debug.LogError($"Can't convert '{breakdown}' into Id enum.");
            }
        }

        [ClassMethod("void", "string breakdownId",
            "Repairs something on the vehicle. " +
            "Values: WheelMisalignment - Puncture - SuspensionFailure - NoFuel" +
            "- Overheating - BrakeFailure - LightsFailure - GlassBroken - LeftMirrorBroken" +
            "- RightMirrorBroken - ClutchBroken - EngineFailure - SteeringBroken - FifthWheelBroken" +
            "- DoorBroken - DiryGlass - AbsBroken - AsrBroken - EspBroken - FrontBrakeFailure" +
            "- RearBrakeFailure - SnowPlowHydraulicFailure - TransmissionBroken - BlowoutLeftTire")]
        public void Repair()
        {
            var breakdown = Stack.PopString();
            // Same parsing rules as Break: names must match the enum's casing exactly, and
            // failures are only logged.
            if (Enum.TryParse(breakdown, out VehicleDynamics.Breakdown.Id result))
                MainThread.Execute(() => vehicleService.MainVehicle.BreakdownController.Repair(result));
            else
                Debug.LogError($"Can't convert '{breakdown}' into Id enum.");
        }
        
        [ClassMethod("void", "", "Fix the whole vehicle")]
        public void BreakAll()
        {
            MainThread.Execute(() => vehicleService.MainVehicle.BreakdownController.BreakAll());

        }
        
        [ClassMethod("void", "", "Fix the whole vehicle")]
        public void FixAll()
        {
            MainThread.Execute(() => vehicleService.MainVehicle.BreakdownController.RepairAll());

        }
    }
}
