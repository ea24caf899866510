using TellaDor.Vehicles;
using UnityEngine;
using VehicleDatabase;
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services;using System;

namespace VehicleDynamics
{
    /// <summary>
    /// Can be enumerated to visit every user vehicle.
    /// </summary>
    public interface IVehicleService : ISceneService, IEnumerable<IUserVehicle>
    {
        UserVehicleHelper StaticInfo { get; }
        UserVehicleHelper RemoteStaticInfo { get; }
        /// <summary>
        /// Registers a callback for when the vehicle is ready.
        /// </summary>
        void SubscribeVehicleReady(Action callback);
        bool IsSpawning { get; }
        event Action OnStartSpawn;
        event Action OnCompletedSpawn;

        /// <summary>
        /// Checks if there is any trailer attached to the main vehicle
        /// </summary>
        bool HasTrailers { get; }

        /// <summary>
        /// Main vehicle. Null if there is no vehicle
        /// </summary>
        IUserVehicle MainVehicle { get; }

        /// <summary>
        /// Returns the array of the trailers. Empty array if there is no trailer attached
        /// </summary>
        IUserVehicle[] Trailers { get; }

        /// <summary>
        /// The last added vehicle. If there is a trailer this is the last trailer. Null if there is no Vehicle.
        /// </summary>
        IUserVehicle LastVehicle { get; }

        /// <summary>
        /// Gets the user vehicle associated with the given transform
        /// </summary>
        /// <param name="t"></param>
        /// <returns>The IUserVehicle associated. If it does not exist Null is returned</returns>
        IUserVehicle GetUserVehicleWithChild(Transform t);
        /// <summary>
        /// Transform syncs are added and removed in pairs.
        /// </summary>
        void AddTransformSync(TransformSync sync);
        void RemoveTransformSync(TransformSync sync);
        event Action OnRemoteVehicle;
        bool IsRemoteVehicle(Transform t);
        IRemoteVehicleHelper RemoteMotorVehicle { get; }
    }
}
