/*
 * Declares read-only vehicle telemetry: mass with and without cargo, squared speed and km/h, rpm,
 * engine temperature, position, angle, stability, fuel and cargo stats, and a settable traveled
 * distance.
 */
using UnityEngine;

namespace TellaDor.Vehicles
{
    public interface IVehicleTelemetry
    {
        Vector3 CenterOfMass { get; }
        float Kg { get; }
        float SpeedSqr { get; }
        float WorldAngle { get; }        
        bool IsMoving { get; }
        bool IsStable { get; }
        Vector3 WorldPosition { get; }

        IFuelStats FuelStats { get; }

        ICargoStats CargoStats { get; }

        float KgWithoutCargo { get; }
        float KgWithCargo { get; }

        int Kmh { get; }

        int Rpm { get; }

        float EngineCelsius { get; }

        float TraveledKm { get; set; }
    }
}
