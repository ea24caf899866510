/*
 * Declares a stop request that can be raised, cleared and queried.
 */
namespace TellaDor.Services.Passengers
{
    public interface IStopRequest
    {
        void RequestStop();
        void ClearRequest();
        bool IsStopRequested { get; }
    } 
}
