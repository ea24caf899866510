/*
 * Sets and reads a seat position using BackhoeLoader.SeatPositionType values.
 */
namespace VehicleDynamics
{
    public interface IBackhoeLoader
    {
        void SetSeatPosition(BackhoeLoader.SeatPositionType position);
        BackhoeLoader.SeatPositionType SeatPosition { get; }
    }
}
