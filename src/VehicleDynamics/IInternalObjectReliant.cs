namespace VehicleDynamics
{
    /// <summary>
    /// Reads its internal objects (engine, gearbox...) from the vehicle physics; called again
    /// whenever the vehicle refreshes its internal dependencies.
    /// </summary>
    public interface IInternalObjectReliant
    {
        void GetInternalObject();
    }
}
