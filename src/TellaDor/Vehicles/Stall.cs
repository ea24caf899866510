/*
 * Parameterless delegate type for the stall event.
 */
namespace TellaDor.Vehicles
{
    public delegate void Stall();
}
