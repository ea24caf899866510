/*
 * Declares a vehicle behaviour with an order value, instantiation from vehicle factories, self and
 * dependency initialization, settings application, update hooks and spawn bracketing. It also
 * declares a user-vehicle setter and an obsolete update-only interface.
 */
using System;
using VehicleFactory;

namespace TellaDor.Vehicles
{
    public interface IUserVehicleBehaviour : IContainer
    {
        int Order { get; }

        void Instantiate(UnityEngine.Transform parent, VehicleFactory.VehicleFactory vehicleFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory);

        void InitMyself();

        /// <summary>
        /// Dependencies arrive as an IContainer, so a behaviour can look up other vehicle
        /// components.
        /// </summary>
        void InitWithDependencies(IContainer container);

        void ApplySerializedSettings();

        void ApplyParsedSettings();

        void OnUpdate();

        void OnFixedUpdate();

        void StartSpawn();

        void EndSpawn();

        void Dispose();        
    }

    public interface IUserVehicleReliant
    {
        void SetUserVehicle(IUserVehicle userVehicle);
    }

    /// <summary>
    /// Marked obsolete, so any use raises a compiler warning that points to IUserVehicleBehaviour.
    /// </summary>
    [Obsolete("Use IUserVehicleBehaviour Instead")]
    public interface IUserVehicleBehaviourDeprecated
    {
        void OnUpdate();

        void OnFixedUpdate();
    }
}
