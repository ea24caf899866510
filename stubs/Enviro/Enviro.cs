// Stand-in for Enviro Sky and Weather: the sky manager and its presets keep their values; no sky, fog or weather is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnviroWeatherPreset : ScriptableObject
{
    public string Name;
    public bool isLightningStorm;
    public float fogDensity;
    public List<EnviroWeatherEffects> effectSystems = new List<EnviroWeatherEffects>();
}

[Serializable]
public class EnviroWeatherEffects
{
    public GameObject prefab;
}

public class EnviroWeatherPrefab : MonoBehaviour
{
    public List<ParticleSystem> effectSystems = new List<ParticleSystem>();
}

[Serializable]
public class EnviroWeather
{
    public List<EnviroWeatherPrefab> WeatherPrefabs = new List<EnviroWeatherPrefab>();
}

[Serializable]
public class EnviroLightShaftsSettings
{
    public float intensity = 1f;
}

[Serializable]
public class EnviroComponents
{
    public Transform DirectLight;
    public Component windZone;
}

public class EnviroZone : MonoBehaviour { }

public abstract class EnviroCore : MonoBehaviour
{
    public GameObject EffectsHolder;
    public EnviroWeather Weather = new EnviroWeather();
    public float internalTimeOfDay { get; private set; }
    public void SetInternalTimeOfDay(float hours) { internalTimeOfDay = hours; }
}

public class EnviroSky : EnviroCore
{
    public static EnviroSky instance { get; private set; }
    private void Awake() { instance = this; }
}

public class EnviroSkyLite : EnviroCore
{
    public static EnviroSkyLite instance { get; private set; }
    private void Awake() { instance = this; }
}

public class EnviroSkyMgr : MonoBehaviour
{
    public enum EnviroSkyVersion { None, LW, HD }
    public delegate void ZoneWeatherChanged(EnviroWeatherPreset weatherType, EnviroZone zone);

    public static EnviroSkyMgr instance { get; private set; }
    public EnviroSkyVersion currentEnviroSkyVersion = EnviroSkyVersion.None;
    public EnviroSkyLite enviroLWInstance;
    public EnviroSky enviroHDInstance;
    public EnviroComponents Components = new EnviroComponents();
    public EnviroLightShaftsSettings LightShaftsSettings = new EnviroLightShaftsSettings();
    public event ZoneWeatherChanged OnZoneWeatherChanged;
    public string currentWeatherName { get; private set; }
    public EnviroWeather Weather => currentEnviroSkyVersion == EnviroSkyVersion.LW ? enviroLWInstance?.Weather : enviroHDInstance?.Weather;

    private void Awake() { instance = this; }
    public void ActivateLWInstance() { currentEnviroSkyVersion = EnviroSkyVersion.LW; }
    public void ActivateHDInstance() { currentEnviroSkyVersion = EnviroSkyVersion.HD; }
    /// <summary>
    /// Only the name is stored here. Enviro also blends to that weather, and OnZoneWeatherChanged
    /// is never raised in this stub.
    /// </summary>
    public void ChangeWeather(string weatherName) { currentWeatherName = weatherName; }
}

public class EnviroSkyRendering : MonoBehaviour
{
    [Serializable] public class RenderingSettings { public bool useVolumeLighting, useVolumeClouds, useFog, useDistanceBlur; }
    public bool useGlobalRenderingSettings = true;
    public RenderingSettings customRenderingSettings = new RenderingSettings();
}

public class EnviroSkyRenderingLW : MonoBehaviour { public bool simpleFog; }
public class EnviroPostProcessing : MonoBehaviour { }
public class EnviroAdditionalCamera : MonoBehaviour { public bool addWeatherEffects = true; }
public class EnviroLiteAdditionalCamera : MonoBehaviour { public bool addWeatherEffects = true; }
