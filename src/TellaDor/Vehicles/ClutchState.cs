/*
 * Delegate that reports a clutch state together with its raw input value.
 */
namespace TellaDor.Vehicles
{
    public delegate void ClutchState(CLUTCH_STATE clutchState, float rawValue);
}
