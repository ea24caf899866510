// Stand-in for Unity's UnityEngine.XR (no headset: XR off, no subsystems) and UnityEngine.Video (no decoder: videos prepare at once and last zero seconds).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class IntegratedSubsystem
    {
        public bool running { get; protected set; }
        public void Start() { running = true; }
        public void Stop() { running = false; }
        public void Destroy() { running = false; }
    }

    public static class SubsystemManager
    {
        public static void GetInstances<T>(List<T> subsystems) { subsystems.Clear(); }
        public static void GetSubsystems<T>(List<T> subsystems) { subsystems.Clear(); }
    }
}

namespace UnityEngine.XR
{
    public enum TrackingSpaceType { Stationary, RoomScale }
    public enum TrackingOriginModeFlags { Unknown = 0, Device = 1, Floor = 2, TrackingReference = 4, Unbounded = 8 }
    public enum XRNode { LeftEye = 0, RightEye = 1, CenterEye = 2, Head = 3, LeftHand = 4, RightHand = 5, GameController = 6, TrackingReference = 7, HardwareTracker = 8 }
    public enum GameViewRenderMode { None, LeftEye, RightEye, BothEyes, OcclusionMesh }

    public static class XRSettings
    {
        public static bool enabled { get; set; }
        public static bool isDeviceActive { get { return false; } }
        public static string loadedDeviceName { get; private set; } = "";
        public static string[] supportedDevices { get { return new string[0]; } }
        public static float eyeTextureResolutionScale { get; set; } = 1f;
        public static float renderViewportScale { get; set; } = 1f;
        public static int eyeTextureWidth { get { return 0; } }
        public static int eyeTextureHeight { get { return 0; } }
        public static bool showDeviceView { get; set; } = true;
        public static GameViewRenderMode gameViewRenderMode { get; set; }
        public static void LoadDeviceByName(string deviceName) { loadedDeviceName = ""; }
        public static void LoadDeviceByName(string[] prioritizedDeviceNameList) { loadedDeviceName = ""; }
    }

    public static class XRDevice
    {
        public static bool isPresent { get { return false; } }
        public static float refreshRate { get { return 0f; } }
        public static float fovZoomFactor { get; set; } = 1f;
        public static event Action<string> deviceLoaded;
        public static TrackingSpaceType GetTrackingSpaceType() { return trackingSpace; }
        public static bool SetTrackingSpaceType(TrackingSpaceType type) { trackingSpace = type; return true; }
        static TrackingSpaceType trackingSpace;
        public static IntPtr GetNativePtr() { return IntPtr.Zero; }
    }

    public static class InputTracking
    {
        public static bool disablePositionalTracking { get; set; }
        public static void Recenter() { }
        public static Vector3 GetLocalPosition(XRNode node) { return new Vector3(0f, 0f, 0f); }
        public static Quaternion GetLocalRotation(XRNode node) { return new Quaternion(0f, 0f, 0f, 1f); }
        public static string GetNodeName(ulong uniqueId) { return ""; }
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
        public bool TrySetTrackingOriginMode(TrackingOriginModeFlags origin) { return false; }
        public TrackingOriginModeFlags GetTrackingOriginMode() { return TrackingOriginModeFlags.Unknown; }
        public event Action<XRInputSubsystem> trackingOriginUpdated;
    }

    public class XRDisplaySubsystem : IntegratedSubsystem
    {
        public bool singlePassRenderingDisabled { get; set; }
        public int GetRenderPassCount() { return 0; }
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }
    public enum VideoAspectRatio { NoScaling, FitVertically, FitHorizontally, FitInside, FitOutside, Stretch }

    public sealed class VideoClip : Object
    {
        public string originalPath { get; set; } = "";
        public ulong frameCount { get { return 0; } }
        public double frameRate { get { return 0; } }
        public double length { get { return 0; } }
        public uint width { get { return 0; } }
        public uint height { get { return 0; } }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event EventHandler prepareCompleted, started, loopPointReached;
        public event ErrorEventHandler errorReceived;
        public VideoSource source { get; set; }
        public string url { get { return urlValue; } set { urlValue = value; source = VideoSource.Url; isPrepared = false; } }
        string urlValue = "";
        public VideoClip clip { get { return clipValue; } set { clipValue = value; source = VideoSource.VideoClip; isPrepared = false; } }
        VideoClip clipValue;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.RenderTexture;
        public RenderTexture targetTexture { get; set; } = new RenderTexture(1920, 1080, 0);
        public Camera targetCamera { get; set; }
        public Renderer targetMaterialRenderer { get; set; }
        public string targetMaterialProperty { get; set; } = "_MainTex";
        public VideoAspectRatio aspectRatio { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public bool skipOnDrop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public double time { get; set; }
        public long frame { get; set; }
        public ulong frameCount { get { return 0; } }
        public double length { get { return 0; } }
        public Texture texture { get { return targetTexture; } }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetDirectAudioVolume(ushort trackIndex, float volume) { }
        public void Prepare() { isPrepared = true; prepareCompleted?.Invoke(this); }
        public void Play()
        {
            if (!isPrepared) Prepare();
            isPaused = false; isPlaying = isLooping; time = 0;
            started?.Invoke(this);
            if (!isLooping) loopPointReached?.Invoke(this);
        }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Stop() { isPlaying = false; isPaused = false; isPrepared = false; time = 0; frame = 0; }
        public void StepForward() { }
    }
}
