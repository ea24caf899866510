namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// A scene component that raises environment events (snow, dust clouds, ...) when it is
    /// enabled or disabled.
    /// </summary>
    public interface IEnvironmentEvent
    {
        event EnvironmentEventDelegate OnEnvEvent;
    }
}
