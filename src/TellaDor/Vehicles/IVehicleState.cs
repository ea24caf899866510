/*
 * Declares vehicle flags for engine, road and ground, and events for starter, collisions, road and
 * ground changes, clutch, gear shifts, stalls and lamps.
 */
namespace TellaDor.Vehicles
{
    public interface IVehicleState
    {
        bool IsEngineStarted { get; }

        bool IsVehicleOnRoad { get; }

        bool IsVehicleOnGround { get; }

        event StarterState OnStarter;

        event VehicleCollision OnVehicleCollision;

        event VehicleOnRoad OnVehicleOnRoad;

        event VehicleOnGround OnVehicleOnGround;

        event ClutchState OnClutchStateChanged;

        event DrivetrainEventHandler OnShiftTriggered;
        event Stall OnStall;
        event LampsState OnLampsStateChanged;
    }
}
