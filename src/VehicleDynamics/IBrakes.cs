/*
 * Reads and writes a normalised brake torque and an effectiveness; Block and Unblock each take an
 * object, and ForceUnblock takes none.
 */
namespace VehicleDynamics
{
    public interface IBrakes
    {
        float NormalizedBrakeTorque { get; set; }
        float Effectiveness { get; set; }
        bool IsBlocked { get; }
        void Block(object obj);
        void Unblock(object obj);
        void ForceUnblock();
    }
}
