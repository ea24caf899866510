/*
 * Resolves vehicle components for behaviours. InitMyself caches the user vehicle above this object
 * and a vehicle below or above it. Single lookups then search the user vehicle's children first
 * and fall back to the vehicle's interior components.
 */
namespace TellaDor.Vehicles
{
    using UnityEngine;
    using VehicleDynamics;

    public class GetComponentWrapper :BaseUserVehicleBehaviour
    {
        
        private IUserVehicle baseUserVehicle;
        private IVehicle vehicle;
        
        public override void InitMyself()
        {
            baseUserVehicle = GetComponentInParent<IUserVehicle>();
            vehicle = GetComponentInChildren<IVehicle>() ?? GetComponentInParent<IVehicle>();
        }
            
        public override T GetVehicleComponent<T>()
        {
            var search = ((MonoBehaviour)(object)baseUserVehicle).GetComponentInChildren<T>();
            if (search != null) return search;
            return vehicle.GetInteriorComponent<T>();
        }

        public override T[] GetVehicleComponents<T>()
        {
            // Unlike the single lookup, this searches only the user vehicle's hierarchy and never
            // the interior components.
            return ((MonoBehaviour)(object)baseUserVehicle).GetComponentsInChildren<T>();
        }
    }
}
