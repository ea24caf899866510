namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Spawns the networked scene objects and marks the client ready; reports OnPluginInitialized
    /// when they are up.
    /// </summary>
    public interface INetInitializeSecondStepPlugin : IOrchestratorPlugin
    {
    }
}
