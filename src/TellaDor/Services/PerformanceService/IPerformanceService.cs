namespace TellaDor.Services.PerformanceService
{
    /// <summary>
    /// Global service that applies the performance settings of the configuration at start-up.
    /// </summary>
    public interface IPerformanceService : IGlobalService
    {
    }
}
