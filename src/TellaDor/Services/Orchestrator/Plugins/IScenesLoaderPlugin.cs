namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Loads the scenery's scenes; OnPluginInitialized fires once they have all loaded.
    /// </summary>
    public interface IScenesLoaderPlugin : IOrchestratorPlugin
    {
    }
}
