/*
 * Writes the tracks component's left and right track values to the data bus under the track pedal
 * keys; Dispose has nothing to release.
 */
using VehicleDynamics;

using Zenject;

namespace TellaDor.Services.Bus
{
    public class TracksWriter : ComponentWriter<ITracks, TracksWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.LeftTrackPedal, component.LeftTrack);
            bus.Write(DataBusKey.RightTrackPedal, component.RightTrack);
        }

        public void Dispose()
        {
        }
    }
}
