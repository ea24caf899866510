// Stand-in for Unity's lights, render and quality settings, culling groups and system info: values kept, nothing drawn.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum LightType { Spot = 0, Point = 2 }
    public enum LightShadows { None, Hard }
    public enum FogMode { ExponentialSquared = 3 }
    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }
    public enum ShadowProjection { CloseFit, StableFit }
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public int cullingMask { get; set; } = -1;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static string[] names { get; set; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Math.Clamp(index, 0, names.Length - 1); }
        public static void IncreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(level + 1); }
        public static void DecreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(level - 1); }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
        public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
        public static float shadowDistance { get; set; } = 150f;
        public static float shadowNearPlaneOffset { get; set; } = 3f;
        public static int shadowCascades { get; set; } = 4;
        public static float shadowCascade2Split { get; set; } = 1f / 3f;
        public static Vector3 shadowCascade4Split { get; set; } = new Vector3(0.067f, 0.2f, 0.467f);
        public static int antiAliasing { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static int vSyncCount { get; set; } = 1;
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static int pixelLightCount { get; set; } = 4;
        public static int maxQueuedFrames { get; set; } = 2;
        public static bool realtimeReflectionProbes { get; set; } = true;
    }

    public static class DynamicGI
    {
        public static bool isConverged { get { return true; } }
    }

    public struct CullingGroupEvent
    {
        public int index { get; set; }
        public bool isVisible { get; set; }
        public bool wasVisible { get; set; }
        public bool hasBecomeVisible { get { return isVisible && !wasVisible; } }
        public bool hasBecomeInvisible { get { return !isVisible && wasVisible; } }
        public int currentDistance { get; set; }
    }

    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);
        BoundingSphere[] spheres = new BoundingSphere[0];
        float[] distances = new float[0];
        public int count { get; private set; }
        public StateChanged onStateChanged { get; set; }
        public Camera targetCamera { get; set; }
        public void Dispose() { onStateChanged = null; targetCamera = null; }
        public void SetBoundingSpheres(BoundingSphere[] array) { spheres = array ?? new BoundingSphere[0]; count = spheres.Length; }
        public void SetBoundingSphereCount(int count) { this.count = count; }
        public void SetBoundingDistances(float[] distances) { this.distances = distances ?? new float[0]; }
        public void SetDistanceReferencePoint(Transform transform) { }
        /// <summary>
        /// Every sphere reads as visible and in distance band 0 here, and onStateChanged is never
        /// raised; Unity works both out from targetCamera, the spheres and the distance bands.
        /// </summary>
        public bool IsVisible(int index) { return true; }
        public int GetDistance(int index) { return 0; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always reports 0 MB, unlike Unity, which gives the machine's RAM.
        /// </summary>
        public static int systemMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static int supportedRenderTargetCount { get { return 8; } }
        public static bool supports2DArrayTextures { get { return false; } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supports3DRenderTextures { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsCubemapArrayTextures { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsShadows { get { return false; } }
        public static bool usesReversedZBuffer { get { return false; } }
        public static CopyTextureSupport copyTextureSupport { get { return CopyTextureSupport.None; } }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void CopyTexture(Texture src, Texture dst) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count) { }
    }
}
