// Stand-in for Unity's UnityEngine.XR (no headset: XR off, no subsystems) and UnityEngine.Video (no decoder: videos prepare at once and last zero seconds).
using System.Collections.Generic;

namespace UnityEngine
{
    public class IntegratedSubsystem
    {
        public bool running { get; protected set; }
        public void Start() { running = true; }
    }

    public static class SubsystemManager
    {
        public static void GetInstances<T>(List<T> subsystems) { subsystems.Clear(); }
    }
}

namespace UnityEngine.XR
{
    public enum TrackingSpaceType { Stationary }

    public static class XRSettings
    {
        public static bool enabled { get; set; }
        public static string loadedDeviceName { get; private set; } = "";
        /// <summary>
        /// Ignores the name and loads no device, unlike Unity.
        /// </summary>
        public static void LoadDeviceByName(string deviceName) { loadedDeviceName = ""; }
    }

    public static class XRDevice
    {
        public static bool SetTrackingSpaceType(TrackingSpaceType type) { trackingSpace = type; return true; }
        static TrackingSpaceType trackingSpace;
    }

    public static class InputTracking
    {
        public static void Recenter() { }
    }

    public static class XRStats
    {
        public static bool TryGetGPUTimeLastFrame(out float gpuTimeLastFrame) { gpuTimeLastFrame = 0f; return false; }
        public static bool TryGetDroppedFrameCount(out int droppedFrameCount) { droppedFrameCount = 0; return false; }
        public static bool TryGetFramePresentCount(out int framePresentCount) { framePresentCount = 0; return false; }
    }

    public class XRInputSubsystem : IntegratedSubsystem
    {
        public bool TryRecenter() { return false; }
    }

    public class XRDisplaySubsystem : IntegratedSubsystem
    {
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public sealed class VideoClip : Object
    {
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted, started, loopPointReached;
        public VideoSource source { get; set; }
        public string url { get { return urlValue; } set { urlValue = value; source = VideoSource.Url; isPrepared = false; } }
        string urlValue = "";
        public RenderTexture targetTexture { get; set; } = new RenderTexture(1920, 1080, 0);
        public bool isLooping { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public double time { get; set; }
        public long frame { get; set; }
        public void Prepare() { isPrepared = true; prepareCompleted?.Invoke(this); }
        /// <summary>
        /// Plays for zero seconds: without looping, loopPointReached fires at once and isPlaying
        /// stays false, unlike Unity.
        /// </summary>
        public void Play()
        {
            if (!isPrepared) Prepare();
            isPaused = false; isPlaying = isLooping; time = 0;
            started?.Invoke(this);
            if (!isLooping) loopPointReached?.Invoke(this);
        }
        public void Stop() { isPlaying = false; isPaused = false; isPrepared = false; time = 0; frame = 0; }
    }
}
