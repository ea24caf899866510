namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Starts the networked behaviours of the loaded scenes once the scenes and services are ready.
    /// </summary>
    public interface INetInitializeThirdStepPlugin : IOrchestratorPlugin
    {
    }
}
