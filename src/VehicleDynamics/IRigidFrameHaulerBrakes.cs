/*
 * Brake contract for a rigid-frame hauler covering load-dump, parking, service and retarder
 * braking, with a combined retarder-and-service setter. It receives the physics vehicle and the
 * vehicle through its two base interfaces and needs an explicit Update call.
 */
namespace VehicleDynamics
{
    public interface IRigidFrameHaulerBrakes : IVehiclePhysicsReliant, IVehicleReliant
    {
        bool LoadDumpBrake { get; }
        bool ParkingBrake { get; }
        bool BlockedBrakes { get; }
        float ServiceBrake { get; }
        float RetarderPedal { get; }
        void SetLoadDumpBrake(bool value);
        void SetParkingBrake(bool value);
        void SetRetarderBrake(float value);
        void SetServiceBrake(float value);
        void SetRetarderAndServiceBrake(float value);
        void Update();
    }
}
