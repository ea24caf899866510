/*
 * Writes glass-related shader values into a MaterialPropertyBlock on the vehicle's skinned mesh.
 * SetInteriorGlassState toggles the broken, mud and shot values. OnWeather toggles the windshield
 * object and the global "WindshieldIntensity", then hands off to the subclass's Apply. For rainy,
 * hail and snow, both subclasses call the base preset methods: these pick the modifier set for the
 * current intensity, configure the windshield particle burst and speed, and call the subclass
 * SetProperties overload to write its own properties. Other weather goes to DisabledOnWeather,
 * which zeroes the subclass's weather properties.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using TellaDor.Vehicles;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Variant that binds the rain camera's texture as "_RainRenderTexture" and drives drop intensity
/// plus rain and static-rain index-of-refraction values.
/// </summary>
public class CustomGlassHelper : GlassHelper
{
    private const string STATIC_RAIN_INTENSITY = "_StaticRainIntensity";
    public const string RAIN_DROP_INTENSITY = "_RainDropIntensity";
    public const string RAIN_IOR = "_RainIOR";
    public const string STATIC_RAIN_IOR = "_StaticRainIOR";
    public override string BrokenGlassShaderProperty => BROKEN_GLASS_SHADER_PROPERTY;
    public static string StaticRainIntensityShaderProperty => STATIC_RAIN_INTENSITY;
    public string RainDropShaderProperty => RAIN_DROP_INTENSITY;
    public string RainIORShaderProperty => RAIN_IOR;
    public string StaticRainIORShaderProperty => STATIC_RAIN_IOR;


    /// <summary>
    /// The camera and particle system are looked up among the windshield's children. particleSystem
    /// must be found here because ConfigurateParticleSystem dereferences it on every preset.
    /// </summary>
    public CustomGlassHelper(IEnvironmentService environmentService, GameObject windshieldGo, SkinnedMeshRenderer vehicleSkinnedMesh,
        EnvironmentSetting setting) : base(environmentService, windshieldGo, vehicleSkinnedMesh, setting)
    {

        var camera = windshieldGo.GetComponentInChildren<Camera>();
        particleSystem = windshieldGo.GetComponentInChildren<ParticleSystem>();
        SetRenderTexture(vehicleSkinnedMesh, camera);
    }

    protected override void SetRenderTexture(SkinnedMeshRenderer vehicleSkinnedMesh, Camera camera)
    {
        // Without a camera that renders to a texture there is nothing to bind, so it only logs a
        // warning and leaves the block untouched.
        if (camera == null || camera.targetTexture == null)
        {
            Debug.LogWarning("WindshieldManager --> La lluvia no se está renderizando a textura. Es necesario settear la textura \"RainToTexture\" en la camara.targetTexture \"OnGlass\".");
            return;
        }
        // Reading the renderer's block first keeps values already on it, such as broken or mud,
        // because SetPropertyBlock replaces the whole block.
        vehicleSkinnedMesh.GetPropertyBlock(_block);
        _block.SetTexture("_RainRenderTexture",camera.targetTexture);
        vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    /// <summary>
    /// Runs between DisabledOnWeather's get and set of the block, so it only writes into _block.
    /// The IOR values keep whatever they were.
    /// </summary>
    protected override void DisableWeatherProperties()
    {
        _block.SetFloat(StaticRainIntensityShaderProperty, 0);
        _block.SetFloat(RAIN_DROP_INTENSITY, 0);
    }

    /// <summary>
    /// Intensities come from the intensity-specific set, while the IOR values come from the rainy
    /// modifier itself and so do not change with intensity.
    /// </summary>
    protected override void SetProperties(RainyModifier rainyModifier, RainyModifier.Sets set)
    {
        ConfigurateParticleSystem(set.BurstParticles,set.StartSpeedParticles);
        
        _vehicleSkinnedMesh.GetPropertyBlock(_block);

        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
        _block.SetFloat(RAIN_DROP_INTENSITY, set.RainIntensity);
        _block.SetFloat(RAIN_IOR, rainyModifier.RainGlassIor);
        _block.SetFloat(STATIC_RAIN_IOR, rainyModifier.StaticRainGlassIor);
        
        
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    /// <summary>
    /// Hail and snow reuse the rain-drop property for their own intensity and leave the IOR values
    /// as rain last set them.
    /// </summary>
    protected override void SetProperties(HailModifier.Sets set)
    {
        ConfigurateParticleSystem(set.BurstParticles,set.StartSpeedParticles);
        
        _vehicleSkinnedMesh.GetPropertyBlock(_block);
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
        _block.SetFloat(RAIN_DROP_INTENSITY, set.HailIntensity);
        
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    protected override void SetProperties(SnowModifier.Sets set)
    {
        ConfigurateParticleSystem(set.BurstParticles,set.StartSpeedParticles);
        
        _vehicleSkinnedMesh.GetPropertyBlock(_block);
        
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
        _block.SetFloat(RAIN_DROP_INTENSITY, set.SnowIntensity);
        
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    /// <summary>
    /// The preset methods read the current intensity from the environment service themselves.
    /// </summary>
    protected override void Apply(EnvironmentParams.TWeather weather, 
        EnvironmentParams.TIntensity environmentConfigCurrentIntensity)
    {
        switch (weather)
        {
            case EnvironmentParams.TWeather.RAINY:
                ApplyRainPreset();
                break;
            case EnvironmentParams.TWeather.HAIL:
                ApplyHailPreset();
                break;
            case EnvironmentParams.TWeather.SNOW:
                ApplySnowPreset();
                break;
            default:
                DisabledOnWeather();
                break;
        }
    }
}

/// <summary>
/// Variant that binds the rain camera's texture as "_RenderTextureRefraction" and reports broken
/// glass through "_BrokenGlass" instead of the base property name.
/// </summary>
public class SMKGlassHelper:GlassHelper
{
    public const string RAIN_REFRACTION_INTENSITY = "_RainRefractionIntensity";
    private const string STATIC_RAIN_INTENSITY = "_StaticRainIntensity";
    
    public override string BrokenGlassShaderProperty =>  "_BrokenGlass";
    public string RainRefractionIntensityShaderProperty => RAIN_REFRACTION_INTENSITY;
    public static string StaticRainIntensityShaderProperty => STATIC_RAIN_INTENSITY;

    public SMKGlassHelper(IEnvironmentService environmentService, GameObject windshieldGo, SkinnedMeshRenderer vehicleSkinnedMesh, EnvironmentSetting setting) : base(environmentService, windshieldGo, vehicleSkinnedMesh, setting)  
    {
        _windshieldGO = windshieldGo;
        var camera = windshieldGo.GetComponentInChildren<Camera>();
        particleSystem = windshieldGo.GetComponentInChildren<ParticleSystem>();
        SetRenderTexture(vehicleSkinnedMesh, camera);
    }

    protected override void SetRenderTexture(SkinnedMeshRenderer vehicleSkinnedMesh, Camera camera)
    {
        if (camera == null || camera.targetTexture == null)
        {
            Debug.LogWarning("WindshieldManager --> La lluvia no se está renderizando a textura. Es necesario settear la textura \"RainToTexture\" en la camara.targetTexture \"OnGlass\".");
            return;
        }
        vehicleSkinnedMesh.GetPropertyBlock(_block);
        _block.SetTexture("_RenderTextureRefraction",camera.targetTexture);
        vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    protected override void DisableWeatherProperties()
    {
        _block.SetFloat(RainRefractionIntensityShaderProperty, 0);
        _block.SetFloat(StaticRainIntensityShaderProperty, 0);
    }

    /// <summary>
    /// All three weathers write the same two properties; only the set supplying the values differs.
    /// </summary>
    protected override void SetProperties(RainyModifier modifier, RainyModifier.Sets set)
    {
        ConfigurateParticleSystem(set.BurstParticles,set.StartSpeedParticles);
        
        _vehicleSkinnedMesh.GetPropertyBlock(_block);

        _block.SetFloat(RainRefractionIntensityShaderProperty, set.RainRefractionIntensity);
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
        
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    protected override void SetProperties(HailModifier.Sets set)
    {
        ConfigurateParticleSystem(set.BurstParticles,set.StartSpeedParticles);
        
        _vehicleSkinnedMesh.GetPropertyBlock(_block);

        _block.SetFloat(RainRefractionIntensityShaderProperty, set.RainRefractionIntensity);
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
        
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    protected override void SetProperties(SnowModifier.Sets set)
    {
        ConfigurateParticleSystem(set.BurstParticles,set.StartSpeedParticles);
        
        _vehicleSkinnedMesh.GetPropertyBlock(_block);

        _block.SetFloat(RainRefractionIntensityShaderProperty, set.RainRefractionIntensity);
        _block.SetFloat(StaticRainIntensityShaderProperty, set.StaticRainIntensity);
        
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    protected override void Apply( EnvironmentParams.TWeather weather, 
        EnvironmentParams.TIntensity environmentConfigCurrentIntensity)
    {
        switch (weather)
        {
            case EnvironmentParams.TWeather.RAINY:
                ApplyRainPreset();
                break;
            case EnvironmentParams.TWeather.HAIL:
                ApplyHailPreset();
                break;
            case EnvironmentParams.TWeather.SNOW:
                ApplySnowPreset();
                break;
            default:
                DisabledOnWeather();
                break;
        }
    }
}

public abstract class GlassHelper
{
    /// <summary>
    /// One scratch block is reused for every write. Dispose clears it and sets it to null, after
    /// which DisabledOnWeather returns early.
    /// </summary>
    protected MaterialPropertyBlock _block;
    
    private EnvironmentSetting _setting;
    private IEnvironmentService _environmentService;
    
    protected SkinnedMeshRenderer _vehicleSkinnedMesh;
    public const string BROKEN_GLASS_SHADER_PROPERTY = "_BrokenIntensity";
    private const string MUD_GLASS_SHADER_PROPERTY = "_MudIntensity";
    private const string REFRACTION_SHADER_PROPERTY = "_ChannelARefraction";
    public ParticleSystem particleSystem;
    protected GameObject _windshieldGO;
    
    public virtual string BrokenGlassShaderProperty => BROKEN_GLASS_SHADER_PROPERTY;
    public static string MudGlassShaderProperty => MUD_GLASS_SHADER_PROPERTY;
    public static string RefractionShaderProperty => REFRACTION_SHADER_PROPERTY;

    /// <summary>
    /// Weathers that activate the windshield object and raise WindshieldIntensity; any other
    /// weather turns both off.
    /// </summary>
    private List<EnvironmentParams.TWeather> _modifiersActivate = new List<EnvironmentParams.TWeather>() { 
        EnvironmentParams.TWeather.HAIL,
        EnvironmentParams.TWeather.RAINY,
        EnvironmentParams.TWeather.SNOW
    };
    /// <summary>
    /// When false, WindshieldIntensity is forced to 0 even in rain, but Apply still runs, so the
    /// glass properties keep following the weather.
    /// </summary>
    public bool RainFallAllowed { get; set; } = true;

    protected GlassHelper(IEnvironmentService environmentService, GameObject windshieldGo, SkinnedMeshRenderer vehicleSkinnedMesh,
        EnvironmentSetting setting)
    {
        _environmentService = environmentService;
        _vehicleSkinnedMesh = vehicleSkinnedMesh;
        _windshieldGO = windshieldGo;
        _block = new MaterialPropertyBlock();
        _setting = setting;
    }
    
    /// <summary>
    /// Leaves _windshieldGO null, so OnWeather does not toggle any object for helpers built this
    /// way.
    /// </summary>
    protected GlassHelper(IEnvironmentService environmentService, SkinnedMeshRenderer vehicleSkinnedMesh,
        EnvironmentSetting setting, WindshieldConfig windshieldConfig)
    {
        _environmentService = environmentService;
        _vehicleSkinnedMesh = vehicleSkinnedMesh;

        _block = new MaterialPropertyBlock();
        _setting = setting;
    }
    
    /// <summary>
    /// Does nothing by default; the rain-to-texture variants override it to bind the camera's
    /// target texture.
    /// </summary>
    protected virtual void SetRenderTexture(SkinnedMeshRenderer vehicleSkinnedMesh, Camera camera)
    {
        
    }

    /// <summary>
    /// Each state writes one property: BROKEN/NORMAL set the broken value to 1/0, MUD/CLEAN the mud
    /// value, SHOT/REPAIRED the refraction value. Other properties keep their values, so states
    /// combine, for example broken and muddy at once. An unknown value throws before the block is
    /// written back.
    /// </summary>
    public void SetInteriorGlassState(GLASS_STATE glassState)
    {
        _vehicleSkinnedMesh.GetPropertyBlock(_block);
        
        switch (glassState)
        {
            case GLASS_STATE.BROKEN:
                _block.SetFloat(BrokenGlassShaderProperty, 1);
                break;
            case GLASS_STATE.MUD:
                _block.SetFloat(MudGlassShaderProperty, 1f);
                break;
            case GLASS_STATE.CLEAN:
                _block.SetFloat(MudGlassShaderProperty, 0);
                break;
            case GLASS_STATE.NORMAL:
                _block.SetFloat(BrokenGlassShaderProperty, 0);
                break;
            case GLASS_STATE.SHOT:
                _block.SetFloat(RefractionShaderProperty, 1);
                break;
            case GLASS_STATE.REPAIRED:
                _block.SetFloat(RefractionShaderProperty, 0);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(glassState), glassState, null);
        }

        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }
    
    public void OnWeather(EnvironmentParams.TWeather weather)
    {
        if (_windshieldGO)
        {
            _windshieldGO.SetActive(_modifiersActivate.Contains(weather));
        }

        if (!RainFallAllowed || !_modifiersActivate.Contains(weather))
        {
            // A global shader float, so every material that reads "WindshieldIntensity" is
            // affected, not only this mesh.
            Shader.SetGlobalFloat("WindshieldIntensity", 0);
        } else if(_modifiersActivate.Contains(weather))
        {
            Shader.SetGlobalFloat("WindshieldIntensity", 1);
        }
        // Apply runs even when the weather is not in the list, so subclasses can clear their
        // properties through their default branch.
        Apply(weather, _environmentService.EnvironmentConfig.CurrentIntensity);
    }

    public void DisabledOnWeather()
    {
        // Set before the null check, so the global is zeroed even after Dispose or when there is
        // no mesh.
        Shader.SetGlobalFloat("WindshieldIntensity", 0);
        if (ObjectUtil.IsNull(_vehicleSkinnedMesh) || ObjectUtil.IsNull(_block))
        {
            return;
        }
        _vehicleSkinnedMesh.GetPropertyBlock(_block);
        
        DisableWeatherProperties();
        
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    public void Dispose()
    {
        // Clears the weather properties on the renderer first, while _block still exists.
        DisabledOnWeather();
        
        _block.Clear();
        _block = null;
    }

    protected void ApplyRainPreset()
    {
        // The cast assumes the setting hands back a RainyModifier for the RAINY key. The
        // intensity's integer value indexes SetsModifier, so a value of 2 picks the third set.
        _setting.GetModifier(EnvironmentParams.TModifiers.RAINY, out var modifierEnvironment);
        var modifier = (RainyModifier)modifierEnvironment;
        var set = modifier.SetsModifier[(int)_environmentService.EnvironmentConfig.CurrentIntensity];
        SetProperties(modifier, set);
    }

    protected void ApplyHailPreset()
    {
        _setting.GetModifier(EnvironmentParams.TModifiers.HAIL, out var modifierEnvironment);
        // Same lookup as rain, but only the set reaches the subclass because hail's SetProperties
        // takes no modifier.
        var modifier = (HailModifier) modifierEnvironment;
        var set = modifier.SetsModifier[(int)_environmentService.EnvironmentConfig.CurrentIntensity];
        SetProperties(set);
    }

    protected void ApplySnowPreset()
    {
        _setting.GetModifier(EnvironmentParams.TModifiers.SNOW, out var modifierEnvironment);
        var modifier = (SnowModifier) modifierEnvironment;
        var set = modifier.SetsModifier[(int)_environmentService.EnvironmentConfig.CurrentIntensity];
        SetProperties(set);
    }

    protected abstract void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity environmentConfigCurrentIntensity);
    protected abstract void DisableWeatherProperties();
    protected abstract void SetProperties(RainyModifier rainyModifier, RainyModifier.Sets set);
    protected abstract void SetProperties(HailModifier.Sets set);
    protected abstract void SetProperties(SnowModifier.Sets set);

    /// <summary>
    /// Replaces all bursts with a single burst at 0.5 s, with minimum and maximum counts truncated
    /// to short. Example: (10.7, 20.2) gives 10 to 20 particles.
    /// </summary>
    protected void ConfigurateParticleSystem(Vector2 burstVector2, float speed)
    {
        var burst = new ParticleSystem.Burst(0.5f, (short)burstVector2.x,(short)burstVector2.y);
        
        var emission = particleSystem.emission;
        emission.SetBursts(new[]
        {
            burst
        });
            
        // MinMaxCurve is a struct, so the edited copy must be assigned back to main.startSpeed;
        // only its constant value is changed.
        var main = particleSystem.main;
        var startSpeed = main.startSpeed;
        startSpeed.constant = speed;
        main.startSpeed = startSpeed;
    }
}
