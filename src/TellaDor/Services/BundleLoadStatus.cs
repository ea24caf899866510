/*
 * Bundle loading stages, started, interval and finished; STARTED is zero.
 */
namespace TellaDor.Services
{
    public enum BundleLoadStatus
    {
        STARTED,
        INTERVAL,
        FINISHED
    }
}
