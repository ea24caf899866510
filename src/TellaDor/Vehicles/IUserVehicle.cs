/*
 * Declares the user vehicle. It has an id and an initialization that reports readiness through a
 * callback. It also offers component and child lookup, model, perception, breakdown and dynamics
 * access, physics switching, positioning and disposal.
 */
using UnityEngine;
using System;

namespace TellaDor.Vehicles
{
    public interface IUserVehicle
    {
        int Id { get; }

        void Initialize(Action readyCallback);

        void AddChild(Transform t);

        T GetComponentInVehicle<T>() where T : class;

        T[] GetComponentsInVehicle<T>() where T : class;

        bool IsChild(Transform t);

        GameObject Model3D { get; }

        global::Perception.IVehiclePerceptionController PerceptionController { get; }

        VehicleDynamics.Breakdown.IBreakdownController BreakdownController { get; }

        VehicleDynamics.IVehicle Dynamics { get; }

        bool PhysicsEnabled { get; }

        bool IsReady { get; }

        void DisablePhysics();

        void SetPosition(Vector3 position, Quaternion rotation);

        void EnablePhysics();

        void Dispose();
    }
}
