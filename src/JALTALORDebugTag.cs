/// <summary>
/// Categories used to tag debug messages.
/// </summary>
public enum JALTALORDebugTag {
    /// <summary>
    /// DEFAULT is zero and so the default value; SIMULATOR_ tags cover simulator subsystems and
    /// LAUNCHER_ tags the launcher.
    /// </summary>
    DEFAULT,
    SIMULATOR,
    SIMULATOR_INTERNAL_ERROR,
    SIMULATOR_LOG_FILES,
    SIMULATOR_SYSTEM_CHECK,
    SIMULATOR_LOAD,
    SIMULATOR_INPUT,
    SIMULATOR_OUTPUT_MOTION,
    SIMULATOR_STATE,
    SIMULATOR_STATE_AULA,
    SIMULATOR_STATE_AULA_CLOSING,
    SIMULATOR_STATE_AULA_EXERCISE,
    LAUNCHER,
    LAUNCHER_SYSTEM_CHECK,
    ERROR,
    WS,
    HARDWARE
}
