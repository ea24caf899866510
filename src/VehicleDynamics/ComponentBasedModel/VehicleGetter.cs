/*
 * Finds a Vehicle on this object or its children, else its parents. It returns that Vehicle cast
 * to any requested type, or null.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    public class VehicleGetter : BaseVehicleComponent
    {
        private Vehicle vehicle;

        public override void Init()
        {
            vehicle = GetComponentInChildren<Vehicle>() ?? GetComponentInParent<Vehicle>();
        }

        public override T GetVehicleComponent<T>()
        {
            return vehicle as T;
        }
    }
}
