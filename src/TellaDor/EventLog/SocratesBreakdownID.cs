/*
 * Breakdown codes with explicit int values, listed in no numeric order. Casting an unlisted int,
 * such as 12, gives an unnamed enum value rather than an error, so Enum.IsDefined is needed to
 * tell the two apart.
 */
namespace TellaDor.EventLog
{
    public enum SocratesBreakdownID
    {
        /// <summary>
        /// Unknown is zero, so an unset field or default(SocratesBreakdownID) reads as Unknown.
        /// </summary>
        Unknown=0,
        WheelMisalignment=101,
        Puncture=16,
        SuspensionFailure=102,
        NoFuel=13,
        Overheating=11,
        BrakeFailure=17,
        LightsFailure=18,
        GlassBroken=103,
        LeftMirrorBroken = 14,
        RightMirrorBroken = 14,
        ClutchBroken=104,
        EngineFailure=105,
        SteeringBroken=15,
        FifthWheelBroken=108,
        DoorBroken=109,
        DiryGlass=115,
        AbsBroken = 118,
        EspBroken = 119,
        AsrBroken = 120,
        FrontBrakeFailure = 131,
        RearBrakeFailure = 130,
        SnowPlowHydraulicFailure = 132,
        TransmissionBroken = 136,
        BlowoutLeftTire = 133,

        //Forklifts Only
        ForkliftHydraulicFailure = 231,
        RotaryLightFailure = 232,
        LiftJoystickFailure = 233,
        EmptyBatteryFailure = 234,

        /// <summary>
        /// The values from 264 to 271 run consecutively, one per member, down to
        /// BatteryOverheating.
        /// </summary>
        HighCoolingLiquidTemperature = 264,
        LowMotorOilPreassure = 265,
        HighMotorOilTemperature = 266,
        MissingCoolingLiquidTemperatureFeedback = 267,
        LowTransmissionOilTemperature = 268,
        HighHydraulicOilTemperature = 269,
        HighTracksTension = 270,
        BatteryOverheating = 271
    }
}
