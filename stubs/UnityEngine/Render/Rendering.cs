// Stand-in for Unity's UnityEngine.Rendering enums and command buffers, and UnityEngine.Profiling: values only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
    public enum ReflectionProbeRefreshMode { OnAwake, EveryFrame, ViaScripting }
    public enum ReflectionProbeTimeSlicingMode { AllFacesAtOnce, IndividualFaces, NoTimeSlicing }
    public enum IndexFormat { UInt16, UInt32 }
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum DefaultReflectionMode { Skybox, Custom }
    public enum CameraEvent { BeforeDepthTexture, AfterDepthTexture, BeforeDepthNormalsTexture, AfterDepthNormalsTexture, BeforeGBuffer, AfterGBuffer, BeforeLighting, AfterLighting, BeforeFinalPass, AfterFinalPass, BeforeForwardOpaque, AfterForwardOpaque, BeforeImageEffectsOpaque, AfterImageEffectsOpaque, BeforeSkybox, AfterSkybox, BeforeForwardAlpha, AfterForwardAlpha, BeforeImageEffects, AfterImageEffects, AfterEverything }
    public enum LightEvent { BeforeShadowMap, AfterShadowMap, BeforeScreenspaceMask, AfterScreenspaceMask }
    public enum BuiltinRenderTextureType { None = 0, CurrentActive = 1, CameraTarget = 2, Depth = 3, DepthNormals = 4 }
    public enum GraphicsDeviceType { Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21 }
    [Flags] public enum CopyTextureSupport { None = 0, Basic = 1, Copy3D = 2, DifferentTypes = 4, TextureToRT = 8, RTToTexture = 16 }

    public struct RenderTargetIdentifier
    {
        public object target;
        public RenderTargetIdentifier(BuiltinRenderTextureType type) { target = type; }
        public RenderTargetIdentifier(Texture tex) { target = tex; }
        public RenderTargetIdentifier(int nameID) { target = nameID; }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type); }
        public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(tex); }
        public static implicit operator RenderTargetIdentifier(int nameID) { return new RenderTargetIdentifier(nameID); }
    }

    public class CommandBuffer : IDisposable
    {
        public string name { get; set; }
        public int sizeInBytes { get { return 0; } }
        public void Clear() { }
        public void Release() { }
        public void Dispose() { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { }
        public void SetRenderTarget(RenderTargetIdentifier rt) { }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material) { }
        public void DrawRenderer(Renderer renderer, Material material) { }
        public void GetTemporaryRT(int nameID, int width, int height) { }
        public void ReleaseTemporaryRT(int nameID) { }
        public void SetGlobalFloat(string name, float value) { }
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) { }
    }

    public static class GraphicsSettings
    {
        public static Object renderPipelineAsset { get; set; }
        public static bool useScriptableRenderPipelineBatching { get; set; }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static bool supported { get { return false; } }
        public static string logFile { get; set; }
        public static bool enableBinaryLog { get; set; }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        public static long GetRuntimeMemorySizeLong(Object o) { return 0; }
        public static long GetMonoHeapSizeLong() { return GC.GetTotalMemory(false); }
        public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemoryLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalUnusedReservedMemoryLong() { return 0; }
        public static long GetAllocatedMemoryForGraphicsDriver() { return 0; }
        public static uint GetTempAllocatorSize() { return 0; }
    }

    public sealed class Recorder
    {
        public static Recorder Get(string samplerName) { return new Recorder(); }
        public bool isValid { get { return true; } }
        public bool enabled { get; set; }
        public long elapsedNanoseconds { get { return 0; } }
        public int sampleBlockCount { get { return 0; } }
    }

    public class Sampler
    {
        public static Sampler Get(string name) { return new Sampler { name = name }; }
        public string name { get; private set; }
        public bool isValid { get { return true; } }
        public Recorder GetRecorder() { return new Recorder(); }
    }

    public sealed class CustomSampler : Sampler
    {
        public static CustomSampler Create(string name) { return new CustomSampler(); }
        public void Begin() { }
        public void End() { }
    }
}
