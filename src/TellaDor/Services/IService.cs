/*
 * Base service contract: a name, a readiness flag, and events for ready and for failure. The
 * failure delegate carries the service, a group code, an error code and a reason.
 */
namespace TellaDor.Services
{
    /// <summary>
    /// Base interface for all services
    /// </summary>
    public interface IService
    {
        string ServiceName { get; }
        bool IsServiceReady { get; }
        event ServiceReady OnServiceReady;
        event ServiceInitializationFailed OnServiceFailed;
    }

    public delegate void ServiceReady(IService service);
    public delegate void ServiceInitializationFailed(IService service, int groupCode, int errorCode, string reason);
}
