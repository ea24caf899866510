namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Group code a plugin reports its failures under (see <see cref="BaseOrchestratorPlugin"/>).
    /// </summary>
    public static class OrchestratorReason
    {
        public const int PluginFailed = ErrorCodes.GROUP_ORCHESTRATOR_PLUGINS;
    }

    /// <summary>
    /// Error codes of the orchestrator plugins group: what made a plugin fail.
    /// </summary>
    public static class Error
    {
        public const int SystemError = ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_ERROR;
        public const int ConfigError = ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_CONFIGURATION_ERROR;
        public const int ContextError = ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_CONFIGURATION_ERROR;
        public const int FileError = ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_REPLAY_FILENOTFOUND;
    }
}
