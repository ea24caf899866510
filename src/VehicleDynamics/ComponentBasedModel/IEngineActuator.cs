namespace VehicleDynamics.ComponentBasedModel
{
    /// <summary>
    /// Stops the engine's effect (locks the lifter, opens the clutch) while the dead-man pedal is
    /// released or the emergency stop is pressed.
    /// </summary>
    public interface IEngineActuator
    {
    }
}
