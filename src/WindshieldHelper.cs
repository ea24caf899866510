/*
 * Glass helper for the windshield shader that bypasses the modifier presets. For each weather and
 * intensity pair it looks up a WindshieldSetting in WindshieldConfig and writes that setting's
 * values into the mesh's property block. Construction applies the rainy, low-intensity setting,
 * and later OnWeather calls go through the same Apply.
 */
using TellaDor.Services.EnvironmentService;
using TellaDor.Vehicles;
using UnityEngine;

public class WindshieldHelper : GlassHelper
{
    private WindshieldConfig _windshieldConfig;
    private WindshieldSetting _windshieldSetting;

    public WindshieldHelper(IEnvironmentService environmentService, SkinnedMeshRenderer vehicleSkinnedMesh, EnvironmentSetting setting, WindshieldConfig windshieldConfig) : base(environmentService, vehicleSkinnedMesh,setting, windshieldConfig)
    {
        _windshieldConfig = windshieldConfig;
        Init();
    }

    public void Init()
    {
        _block.SetFloat("_WiperDebug", 0);
        Apply(EnvironmentParams.TWeather.RAINY, EnvironmentParams.TIntensity.LOW);
    }

    protected override void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
    {
        var key = new WeatherIntensityKey(weather, intensity);
        var setting = _windshieldConfig.Setting[key];
        
        // The Unity object test skips null or destroyed settings. Comparing with the current one
        // avoids a rewrite when the same setting is chosen again, so OnWeather(RAINY) at LOW right
        // after Init writes nothing.
        if (setting && _windshieldSetting != setting)
        {
            _windshieldSetting = setting;
            SetProperties();
        }
    }

    private void SetProperties()
    {
        // Reading the renderer's block first keeps properties such as broken or mud that other
        // calls have set.
        _vehicleSkinnedMesh.GetPropertyBlock(_block);

        _block.SetFloat("_TimeSpeed", _windshieldSetting.TimeSpeed);
        _block.SetFloat("_Distortion", _windshieldSetting.Distortion);
        _block.SetFloat("_DynamicDropsGrid", _windshieldSetting.DynamicDropsGrid);
        _block.SetFloat("_DynamicDropSize", _windshieldSetting.DynamicDropSize);
        _block.SetFloat("_Vaho", _windshieldSetting.Vaho);
        _block.SetFloat("_StaticDropsGrid", _windshieldSetting.StaticDropsGrid);
        _block.SetFloat("_StaticDropSize", _windshieldSetting.StaticDropsSize);
        _block.SetFloat("_Blur", _windshieldSetting.Blur);
        _block.SetFloat("_SpeedBlur", _windshieldSetting.SpeedBlur);
        _block.SetFloat("_WiperRange", _windshieldSetting.WiperRange);
        _block.SetColor("_MudColor", _windshieldSetting.MudColor);
        
        _vehicleSkinnedMesh.SetPropertyBlock(_block);
    }

    /// <summary>
    /// Empty, so DisabledOnWeather only zeroes the global intensity and these shader values stay as
    /// last set. This class's Apply never reaches the modifier-based SetProperties hooks below.
    /// </summary>
    protected override void DisableWeatherProperties()
    {
    }

    protected override void SetProperties(RainyModifier rainyModifier, RainyModifier.Sets set)
    {
    }

    protected override void SetProperties(HailModifier.Sets set)
    {
    }

    protected override void SetProperties(SnowModifier.Sets set)
    {
    }
}
