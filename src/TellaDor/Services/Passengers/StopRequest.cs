/*
 * Holds a single flag that RequestStop sets and ClearRequest resets, so repeated requests do not
 * add up.
 */
namespace TellaDor.Services.Passengers
{
    public class StopRequest : IStopRequest
    {
        public bool IsStopRequested { get; private set; }

        public void RequestStop()
        {
            IsStopRequested = true;
        }

        public void ClearRequest()
        {
            IsStopRequested = false;
        }
    }

}
