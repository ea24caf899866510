/*
 * Declares the numbered breakdown identifiers and the contract for a controller that breaks,
 * repairs or toggles vehicle components by identifier, one at a time or all at once. Each change
 * is announced through events that carry the affected Breakdown, while repairing everything has
 * its own argument-free event. Queries return the current breakdowns, every breakdown the vehicle
 * supports, or just their identifiers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// Every member has an explicit value, so reordering the declarations never changes the stored
    /// integer; values 0 to 38 form one unbroken run.
    /// </summary>
    public enum Id
    {
        WheelMisalignment = 0,
        Puncture = 1,
        SuspensionFailure = 2,
        NoFuel = 3,
        Overheating = 4,
        BrakeFailure = 5,
        LightsFailure = 6,
        GlassBroken = 7,
        LeftMirrorBroken = 8,
        RightMirrorBroken = 9,
        ClutchBroken = 10,
        EngineFailure = 11,
        SteeringBroken = 12,
        FifthWheelBroken = 13,
        DoorBroken = 14,
        DirtyGlass = 15,
        AbsBroken = 16,
        AsrBroken = 17,
        EspBroken = 18,
        FrontBrakeFailure = 19,
        RearBrakeFailure = 20,
        SnowPlowHydraulicFailure = 21,
        TransmissionBroken = 22,
        BlowoutLeftTire = 23,
        ForkliftHydraulicFailure = 24,
        RotaryLightFailure = 25,
        LiftJoystickFailure = 26,
        EmptyBatteryFailure = 27,
        BatteryOverheating = 28,
        HighCoolingLiquidTemperature = 29,
        LowMotorOilPreassure = 30,
        HighMotorOilTemperature = 31,
        MissingCoolingLiquidTemperatureFeedback = 32,
        LowTransmissionOilTemperature = 33,
        HighHydraulicOilTemperature = 34,
        HighTracksTension = 35,
        LowBatteryFailure = 36,

        BatteryFailure = 37,
        ShotOnArmored = 38,
        /// <summary>
        /// None is 99, outside the 0 to 38 run, so a range check over that run excludes it.
        /// </summary>
        None = 99
    }

    public interface IBreakdownController
    {
        event Action<Breakdown> OnBrokendown;
        event Action<Breakdown> OnRepaired;
        event Action<Breakdown> OnToggled;
        /// <summary>
        /// Takes no argument, unlike the three per-breakdown events above.
        /// </summary>
        event Action OnRepairedAll;

        void BreakAll();

        /// <summary>
        /// Break the vehicle component associated with the given Breakdown::Id
        /// </summary>
        void Break(Id id);

        void RepairAll();
        void Repair(Id id);

        /// <summary>
        /// Toggles the given Breakdown::Id. If its broken repair it, if its repaired break it.
        /// </summary>
        void Toogle(Id id);

        List<Breakdown> GetBrokendowns();
        List<Breakdown> GetAllVehicleBreakdowns();
        List<Id> GetAllIdVehicleBreakdowns();
    }
}
