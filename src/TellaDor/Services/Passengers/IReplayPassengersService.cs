namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// Passengers service of the replay: it plays back the recorded passengers instead of
    /// simulating them.
    /// </summary>
    public interface IReplayPassengersService : ISceneService
    {
    }
}
