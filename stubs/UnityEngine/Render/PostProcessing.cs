// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing): layers, volumes and profiles keep their settings; no effect is applied.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class TemporalAntialiasing
    {
        public float jitterSpread = 0.75f;
        public float sharpness = 0.25f;
        public float stationaryBlending = 0.95f;
        public float motionBlending = 0.85f;
        public Vector2 jitter { get; private set; }
    }

    public sealed class SubpixelMorphologicalAntialiasing
    {
        public enum Quality { Low, Medium, High }
        public Quality quality = Quality.High;
    }

    public sealed class FastApproximateAntialiasing
    {
        public bool fastMode;
        public bool keepAlpha;
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }
        public Transform volumeTrigger;
        public LayerMask volumeLayer;
        public bool stopNaNPropagation = true;
        public bool finalBlitToCameraTarget;
        public Antialiasing antialiasingMode = Antialiasing.None;
        public TemporalAntialiasing temporalAntialiasing = new TemporalAntialiasing();
        public SubpixelMorphologicalAntialiasing subpixelMorphologicalAntialiasing = new SubpixelMorphologicalAntialiasing();
        public FastApproximateAntialiasing fastApproximateAntialiasing = new FastApproximateAntialiasing();
        public bool breakBeforeColorGrading;
        public void Init(PostProcessResources resources) { }
        public void ResetHistory() { }
    }

    public sealed class PostProcessResources : ScriptableObject { }

    public class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;
        public void Override(T x) { overrideState = true; value = x; }
        public static implicit operator T(ParameterOverride<T> prop) { return prop.value; }
    }
    public sealed class FloatParameter : ParameterOverride<float> { }
    public sealed class IntParameter : ParameterOverride<int> { }
    public sealed class BoolParameter : ParameterOverride<bool> { }
    public sealed class ColorParameter : ParameterOverride<Color> { }
    public sealed class Vector2Parameter : ParameterOverride<Vector2> { }
    public sealed class TextureParameter : ParameterOverride<Texture> { }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = false };
        public virtual bool IsEnabledAndSupported(object context) { return enabled.value; }
        public void SetAllOverridesTo(bool state, bool excludeEnabled = true) { }
    }

    public sealed class Bloom : PostProcessEffectSettings { public FloatParameter intensity = new FloatParameter(); public FloatParameter threshold = new FloatParameter { value = 1f }; public ColorParameter color = new ColorParameter(); }
    public sealed class ColorGrading : PostProcessEffectSettings { public FloatParameter postExposure = new FloatParameter(); public FloatParameter temperature = new FloatParameter(); public FloatParameter saturation = new FloatParameter(); public FloatParameter contrast = new FloatParameter(); public ColorParameter colorFilter = new ColorParameter(); }
    public sealed class Vignette : PostProcessEffectSettings { public FloatParameter intensity = new FloatParameter(); public ColorParameter color = new ColorParameter(); }
    public sealed class AmbientOcclusion : PostProcessEffectSettings { public FloatParameter intensity = new FloatParameter(); }
    public sealed class AutoExposure : PostProcessEffectSettings { public FloatParameter keyValue = new FloatParameter { value = 1f }; }
    public sealed class DepthOfField : PostProcessEffectSettings { public FloatParameter focusDistance = new FloatParameter { value = 10f }; public FloatParameter aperture = new FloatParameter { value = 5.6f }; }
    public sealed class MotionBlur : PostProcessEffectSettings { public FloatParameter shutterAngle = new FloatParameter { value = 270f }; }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
        public bool isDirty = true;
        public T AddSettings<T>() where T : PostProcessEffectSettings, new() { var s = new T(); settings.Add(s); return s; }
        public PostProcessEffectSettings AddSettings(PostProcessEffectSettings effect) { settings.Add(effect); return effect; }
        public void RemoveSettings<T>() where T : PostProcessEffectSettings { settings.RemoveAll(s => s is T); }
        public bool HasSettings<T>() where T : PostProcessEffectSettings { return settings.Exists(s => s is T); }
        public T GetSetting<T>() where T : PostProcessEffectSettings { foreach (var s in settings) if (s is T t) return t; return null; }
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings { outSetting = GetSetting<T>(); return outSetting != null; }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        PostProcessProfile instance;
        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        public float blendDistance;
        public float weight = 1f;
        public float priority;
        public PostProcessProfile profile
        {
            get
            {
                if (instance == null && sharedProfile != null)
                {
                    instance = new PostProcessProfile { name = sharedProfile.name };
                    instance.settings.AddRange(sharedProfile.settings);
                }
                return instance;
            }
            set { instance = value; }
        }
        public bool HasInstantiatedProfile() { return instance != null; }
    }

    public sealed class PostProcessManager
    {
        public static PostProcessManager instance { get; } = new PostProcessManager();
        public PostProcessVolume QuickVolume(int layer, float priority, params PostProcessEffectSettings[] settings) { return null; }
        public void GetActiveVolumes(PostProcessLayer layer, List<PostProcessVolume> results, bool skipDisabled = true, bool skipZeroWeight = true) { results.Clear(); }
    }
}
