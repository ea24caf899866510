/*
 * Base MonoBehaviour for vehicle behaviours, with virtual lifecycle hooks that do nothing, an
 * Order of 0, and component lookups that answer only with the behaviour itself.
 */
using VehicleFactory;
using Zenject;
using UnityEngine;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// This class allows you to create custom vehicle behaviors.
    /// </summary>
    public abstract class BaseUserVehicleBehaviour : MonoBehaviour, IUserVehicleBehaviour
    {
        public virtual int Order => 0;

        public virtual void Instantiate(Transform parent, VehicleFactory.VehicleFactory vehicleFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory)
        {

        }

        public virtual void InitMyself()
        {
        }

        public virtual void InitWithDependencies(IContainer container)
        {
        }

        public virtual void ApplySerializedSettings()
        {
        }

        public virtual void ApplyParsedSettings()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnFixedUpdate()
        {
        }
        public virtual void StartSpawn()
        {
        }

        public virtual void EndSpawn()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Returns this when the behaviour is a T, otherwise null; the vehicle Container asks each
        /// behaviour in turn and keeps the first non-null result.
        /// </summary>
        public virtual T GetVehicleComponent<T>() where T : class
        {
            if (this is T)
            {
                return this as T;
            }

            return default(T);
        }

        /// <summary>
        /// Returns a one-item array holding this, or an empty array, so the Container can join the
        /// results of every behaviour without null checks.
        /// </summary>
        public virtual T[] GetVehicleComponents<T>() where T : class
        {
            if (this is T)
            {
                T[] ret = { (this as T) };
                return ret;
            }
            return new T[0];
        }

    }
}
