/*
 * Passenger request kinds: UploadRequest (0) and StopRequest.
 */
namespace TellaDor.Services
{
    public enum PassengerEvent
    {
        UploadRequest,
        StopRequest
    }
}
