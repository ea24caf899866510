using UnityEngine;

/// <summary>
/// Values are matched by exact string, case included: "UpdaterState" and "latestVersion" differ in
/// casing.
/// </summary>
public sealed class LauncherEnvironmentKeys
{
    /// <summary>
    /// ENVIRONMENT KEYS
    /// MUST BE IMPLEMENTED ON CPP AND CHANGED HERE
    /// AND ON THE ENVIRONMENT AT MAIN MENU: LoginController.cs
    /// </summary>
    public const string LAUNCHER_ENV_UPDATER_STATE = "UpdaterState";
    public const string LAUNCHER_ENV_LATEST_VERSION = "latestVersion";
    public const string LAUNCHER_ENV_RESTART_WHEN_READY = "restartWhenReady";
    public const string LAUNCHER_ENV_USER_AUTHORIZATION = "UserAuthorization";
    public const string LAUNCHER_ENV_USER_INSTALLATION = "InstallButtonImplemented";
}
