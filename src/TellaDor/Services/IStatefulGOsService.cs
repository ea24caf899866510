namespace TellaDor.Services
{
    /// <summary>
    /// Scene service that respawns the scene's stateful game objects each time the vehicle service
    /// starts a spawn.
    /// </summary>
    public interface IStatefulGOsService
    {
    }
}
