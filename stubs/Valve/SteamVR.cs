// Stand-in for SteamVR (Valve.VR): no headset runtime; the settings only keep their values.
namespace Valve.VR
{
    public enum ETrackingUniverseOrigin { TrackingUniverseSeated = 0, TrackingUniverseStanding = 1 }

    public class SteamVR_Settings
    {
        public ETrackingUniverseOrigin trackingSpace = ETrackingUniverseOrigin.TrackingUniverseStanding;
    }

    public static class SteamVR
    {
        public static SteamVR_Settings settings { get; } = new SteamVR_Settings();
    }
}
