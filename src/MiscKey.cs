/// <summary>
/// Input action ids of controls that belong to no vehicle family of their own, for the
/// IInputService subscriptions. They are the Rewired actions of <see cref="RewiredActions"/> that
/// stand for the same control.
/// </summary>
public static class MiscKey
{
    /// <summary>Held to drive the lift truck in turtle (slow) mode.</summary>
    public const int LIFT_TURTLE_ACTIVE = RewiredActions.LogSim_Turtle;
}
