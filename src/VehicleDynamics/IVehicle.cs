/*
 * Core vehicle contract: readiness, braking distance and top speed estimates, the physics base,
 * and transform, rigidbody, size and wheel abstractions. It adds typed lookup of interior
 * components and spawn start and finish callbacks.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public interface IVehicle : IVehiclePhysicsReliant
    {
        bool IsReady();
        float TheoricalBrakingDistanceInMeters();
        float MaxSpeedInKilometersPerHour();
        VehicleBase VehicleBase { get; }
        IVehicleTransform VehicleTransform { get; }
        IVehicleRigidbody VehicleRigidbody { get; }
        IVehicleSizeQuery VehicleSizeQuery { get; }
        IWheels Wheels { get; }

        T GetInteriorComponent<T>() where T : class;
        bool HasInteriorComponent<T>() where T : class;
        /// <summary>
        /// Follows the try pattern: it returns whether the lookup succeeded and hands the component
        /// back through the out parameter.
        /// </summary>
        bool TryGetInteriorComponent<T>(out T component) where T : class;
        void OnStartSpawn();
        void OnFinishSpawn();
    }
}
