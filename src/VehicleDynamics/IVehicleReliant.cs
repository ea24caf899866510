namespace VehicleDynamics
{
    /// <summary>
    /// The owning Vehicle is supplied from outside instead of being looked up by the implementer.
    /// </summary>
    public interface IVehicleReliant
    {
        void SetVehicle(Vehicle vehicle);
    }
}
