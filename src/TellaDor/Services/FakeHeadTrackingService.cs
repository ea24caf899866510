/*
 * Head-tracking service with no device: centering does nothing, and global initialization simply
 * marks it ready and raises OnServiceReady.
 */
namespace TellaDor.Services
{
    public class FakeHeadTrackingService : AbstractHeadTrackingService
    {
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public override void ResetCentering()
        {
        }

        public override void GlobalInitialization()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
    }
}
