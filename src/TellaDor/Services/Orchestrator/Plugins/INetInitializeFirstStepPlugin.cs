namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Waits for the network connection and asks the server for the scene objects.
    /// </summary>
    public interface INetInitializeFirstStepPlugin : IOrchestratorPlugin
    {
    }
}
