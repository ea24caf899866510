/*
 * Bus stop event kinds OnStopEnter, OnReady, OnNotReady and OnStopExit, numbered 0 to 3.
 */
namespace TellaDor.Services
{
    public enum TBusStopEventType
    {
        OnStopEnter, OnReady, OnNotReady, OnStopExit
    }
}
