namespace TellaDor.Services
{
    /// <summary>
    /// Scene service that starts the scene's culling when the scene initializes and stops it when
    /// the scene finalizes.
    /// </summary>
    public interface ICullingService : ISceneService
    {
    }
}
