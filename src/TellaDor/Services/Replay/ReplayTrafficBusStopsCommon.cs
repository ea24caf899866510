/*
 * Defines the short action codes stored by bus-stop replay records.
 */
namespace TellaDor.Services.Replay
{
    public class ReplayTrafficBusStopsCommon
    {
        public enum TrafficActions :short
        {
            Fill,
            Release,
            None,
        }
    }
}
