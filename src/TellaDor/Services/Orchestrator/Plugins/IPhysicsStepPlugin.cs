namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Applies the configured physics time step and solver iterations.
    /// </summary>
    public interface IPhysicsStepPlugin : IOrchestratorPlugin
    {
    }
}
