/// <summary>
/// Input action ids used by the audio managers, for IInputService.GetButton(int) and the
/// Subscribe*/Unsubscribe* calls. They are the Rewired actions of <see cref="RewiredActions"/> that
/// stand for the same control.
/// </summary>
public static class InputID
{
    /// <summary>The left turn signal lever, held while the driver signals a move to the left.</summary>
    public const int Blind_Left_Holding = RewiredActions.Lights_Turn_Left_Signal;
    /// <summary>The right turn signal lever, held while the driver signals a move to the right.</summary>
    public const int Blind_Right_Holding = RewiredActions.Lights_Turn_Right_Signal;
    /// <summary>Toggles the sirens of the emergency vehicles of the traffic.</summary>
    public const int Honk_Traffic = RewiredActions.Traffic_EmcySiren;
}

/// <summary>
/// Input action ids of the police vehicle.
/// </summary>
public static class InputActionId
{
    public const int Siren_Police = RewiredActions.Lights_PoliceSiren;
}

/// <summary>
/// Input actions of the bus and its horn, cast to int for the IInputService subscriptions.
/// </summary>
public enum CustomInputTags
{
    /// <summary>The right horn button.</summary>
    BocinaDer = RewiredActions.Vehicle_Horn,
    /// <summary>A passenger requests the next stop.</summary>
    SolicitarParada = RewiredActions.Passenger_StopRequestedByCommon,
    /// <summary>A passenger with reduced mobility requests the next stop.</summary>
    SolicitarParadaAlt = RewiredActions.Passenger_StopRequestedByHandicapped,
}
