namespace VehicleDynamics
{
    /// <summary>
    /// Marks a part of the vehicle's interior that can be registered and looked up by its interface.
    /// </summary>
    public interface IComponent
    {
    }
}
