/*
 * Delegate that reports a change to a new starter state.
 */
namespace TellaDor.Vehicles
{
    public delegate void StarterState(STARTER_STATE starterState);
}
