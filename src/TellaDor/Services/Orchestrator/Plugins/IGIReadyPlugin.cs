namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Holds start-up until the global illumination of the loaded scenes has converged.
    /// </summary>
    public interface IGIReadyPlugin : IOrchestratorPlugin
    {
    }
}
