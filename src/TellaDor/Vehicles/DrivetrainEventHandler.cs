/*
 * Delegate that reports a gear change as the current and previous gear numbers.
 */
namespace TellaDor.Vehicles
{
    public delegate void DrivetrainEventHandler(int currentGear, int previousGear);
}
